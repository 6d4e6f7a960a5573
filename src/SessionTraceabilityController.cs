/*
 * Runs traceability through a TraceabilityFacade built on the given communication manager.
 * ProgramDevice stores the programmer, interface, user id, version, node and a timestamp taken
 * now, then starts a session. When the facade reports that the session started, the handler either
 * raises the base class's session event or, if verification was requested, verifies with the same
 * stored values and raises the event from that result. Each facade handler unsubscribes itself
 * when first called, and FormData turns the facade's raw records into form records.
 */
using FeaturesHandler;
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using NetworkLayout;
using Utility;
using Traceability;

class SessionTraceabilityController : TraceabilityHandlerBase
{
	private const string EXPERT_PREFIX = "e";

	/// <summary>
	/// Replaced on each ProgramDevice or ReadTraceabilityLog call; FormData dereferences it, so one
	/// of those calls must have run first.
	/// </summary>
	private TraceabilityFacade _facade;
	private Int64 _userId;
	private Int32 _programmerType;
	private Int32 _interfaceType;
	private SimpleVersion _programmerVersion;
	/// <summary>
	/// Taken once per ProgramDevice call, so the later verification sends the same timestamp that
	/// the session was started with.
	/// </summary>
	private Int32 _timeStamp;
	private NetworkNode _node;
	/// <summary>
	/// True unless the programmer type's numeric value equals ConfigValues.ca(3); it is used only
	/// when verification runs.
	/// </summary>
	private Boolean _reversedSearch;
	private Boolean _verifySessionData;

	internal override TraceabilityFormData FormData
	{
		get { return ConvertToFormData(_facade.TraceabilityData); }
	}

	internal override void ProgramDevice(ICommunicationManager commManager, NetworkNode node, TraceabilityProgrammerType programmerType, TraceabilityInterfaceType interfaceType, SimpleVersion programmerVersion, String orderString, Boolean verifySessionData)
	{
		_verifySessionData = verifySessionData;

		_facade = new TraceabilityFacade(commManager);
		_timeStamp = (Int32)OrderIdCodec.ToTimeStamp(DateTime.Now);

		_facade.SessionStarted += OnFacadeSessionStarted;

		_reversedSearch = IsReversedSearch(programmerType);
		_programmerType = (Int32)programmerType;
		_interfaceType = (Int32)interfaceType;
		_userId = ToUserId(orderString);
		_node = node;
		_programmerVersion = programmerVersion;

		_facade.StartSession(_programmerType, _interfaceType, _userId, _programmerVersion, _timeStamp, _node);
	}

	internal override void ReadTraceabilityLog(ICommunicationManager commManager, NetworkNode node)
	{
		_facade = new TraceabilityFacade(commManager);
		_facade.TraceabilityLogRead += OnFacadeLogRead;
		_facade.ReadTraceabilityLog(node);
	}

	private void OnFacadeSessionStarted(object sender, TraceabilityEventArgs traceabilityEventArgs)
	{
		// Removed before anything else, so a later start event from this facade cannot trigger
		// verification again.
		_facade.SessionStarted -= OnFacadeSessionStarted;

		// When verification is requested, the success that reaches listeners comes from the
		// verification step, not from the session start.
		if (_verifySessionData)
			VerifySessionData();
		else
			OnSessionStarted(TraceabilitySessionMode.SessionStarting, traceabilityEventArgs.Success);
	}

	private void OnFacadeLogRead(object sender, TraceabilityEventArgs traceabilityEventArgs)
	{
		_facade.TraceabilityLogRead -= OnFacadeLogRead;

		OnTraceabilityLogRead(traceabilityEventArgs);
	}

	private void VerifySessionData()
	{
		_facade.SessionDataVerified += OnSessionDataVerified;
		_facade.VerifySession(_programmerType, _interfaceType, _userId, _programmerVersion, _timeStamp, _node, _reversedSearch);
	}

	private void OnSessionDataVerified(Object sender, TraceabilityEventArgs traceabilityEventArgs)
	{
		_facade.SessionDataVerified -= OnSessionDataVerified;
		OnSessionStarted(TraceabilitySessionMode.SessionDataVerification, traceabilityEventArgs.Success);
	}

	private TraceabilityFormData ConvertToFormData(TraceabilityData data)
	{
		TraceabilityFormData traceabilityFormData = new TraceabilityFormData();
		traceabilityFormData.SessionCount = data.SessionCount;
		traceabilityFormData.LastUnknownConfigurationTimeStamp = data.InternalTimeCode;

		foreach (TraceabilityRecord traceabilityRecord in data.TraceabilityRecords)
		{
			TraceabilityFormRecord traceabilityFormRecord;

			// A zero timestamp marks an unused slot. A nonzero timestamp with programmer id 0
			// becomes an unknown-configuration record, and anything else becomes a known record
			// with decoded order data.
			if (traceabilityRecord.SessionTimeStamp == 0)
				traceabilityFormRecord = new TraceabilityEmptyRecord();
			else if (traceabilityRecord.ProgrammerId == 0)
			{
				var traceabilityUnknownRecord = new TraceabilityUnknownRecord();

				traceabilityUnknownRecord.UnknownConfigurationTimeStamp = traceabilityRecord.SessionTimeStamp;
				traceabilityUnknownRecord.InterfaceType = ToInterfaceType(traceabilityRecord.InterfaceId);
				traceabilityUnknownRecord.ProgrammerType = ToProgrammerType(traceabilityRecord.ProgrammerId);
				traceabilityFormRecord = traceabilityUnknownRecord;
			}
			else
			{
				var traceabilityKnownRecord = new TraceabilityKnownRecord();

				// Alphabetic user ids split into a number and a prefix; other ids split into order
				// id, sub-order id and the validity value from SplitUserId.
				if (OrderIdCodec.IsAlphabeticUserId(traceabilityRecord.UserId))
				{
					Int64 orderId = OrderIdCodec.SplitAlphabeticUserId(traceabilityRecord.UserId, out var alphabeticPrefix);
					traceabilityKnownRecord.OrderInformation = CreateAlphabeticOrderInformation(orderId, alphabeticPrefix);
				}
				else
				{
					OrderIdCodec.SplitUserId(traceabilityRecord.UserId, out var orderId, out var subOrderId, out var validOrderIds);
					traceabilityKnownRecord.OrderInformation = new RegularOrderInformation(orderId, subOrderId, validOrderIds);
				}

				traceabilityKnownRecord.InterfaceType = ToInterfaceType(traceabilityRecord.InterfaceId);
				traceabilityKnownRecord.ProgrammerType = ToProgrammerType(traceabilityRecord.ProgrammerId);
				traceabilityKnownRecord.SessionTimeStamp = OrderIdCodec.FromTimeStamp(traceabilityRecord.SessionTimeStamp);
				traceabilityKnownRecord.ProgrammerVersionNumber = new SimpleVersion(traceabilityRecord.ProgrammerVersionMajor, traceabilityRecord.ProgrammerVersionMinor, traceabilityRecord.ProgrammerVersionMicro, traceabilityRecord.ProgrammerVersionUpdate);

				traceabilityFormRecord = traceabilityKnownRecord;
			}

			traceabilityFormData.TraceabilityRecords.Add(traceabilityFormRecord);
		}

		// Only trailing empty records are dropped: slots with timestamps 5, 0, 7, 0, 0 keep the
		// first three, including the empty one in the middle.
		while (traceabilityFormData.TraceabilityRecords.Any() && traceabilityFormData.TraceabilityRecords.Last() is TraceabilityEmptyRecord)
			traceabilityFormData.TraceabilityRecords.Remove(traceabilityFormData.TraceabilityRecords.Last());

		return traceabilityFormData;
	}

	private AlphabeticOrderInformation CreateAlphabeticOrderInformation(Int64 orderId, String alphabeticPrefix)
	{
		// Only the prefix equal to ResourceStrings.bw(30646) yields expert order information; any
		// other prefix gives the plain alphabetic kind.
		if (alphabeticPrefix == ResourceStrings.bw(30646))
			return new ExpertOrderInformation(orderId, alphabeticPrefix);

		return new AlphabeticOrderInformation(orderId, alphabeticPrefix);
	}

	private TraceabilityProgrammerType ToProgrammerType(Int32 programmerId)
	{
		// Ids below zero or above ConfigValues.ca(2) map to Unknown rather than being cast; for
		// example, -1 gives Unknown.
		if (programmerId < 0 || programmerId > ConfigValues.ca(2))
			return TraceabilityProgrammerType.Unknown;

		return (TraceabilityProgrammerType)programmerId;
	}
	private TraceabilityInterfaceType ToInterfaceType(Int32 interfaceId)
	{
		if (interfaceId < 0 || interfaceId > ConfigValues.ca(2))
			return TraceabilityInterfaceType.Unknown;

		return (TraceabilityInterfaceType)interfaceId;
	}

	/// <summary>
	/// Order strings with an alphabetic prefix are stored as prefix plus numeric suffix; others are
	/// split into order id and sub-order id and composed into one number.
	/// </summary>
	private Int64 ToUserId(String orderString)
	{
		Int64 result;

		// ParseAlphabeticPrefix chooses the branch and also supplies the prefix that the second
		// branch combines with the parsed suffix.
		if (!OrderIdCodec.ParseAlphabeticPrefix(orderString, out String prefix))
		{
			OrderIdCodec.ParseOrderString(orderString, out Int64 orderId, out Int32 subOrderId);

			result = OrderIdCodec.ComposeOrderNumber(orderId, subOrderId);
		}
		else
		{
			Int64 numberPart = OrderIdCodec.ParseNumericSuffix(orderString);
			result = OrderIdCodec.ComposePrefixedId(numberPart, prefix);
		}

		return result;
	}

	private Boolean IsReversedSearch(TraceabilityProgrammerType programmerType)
	{
		return (Int32)programmerType != ConfigValues.ca(3);
	}
}
