using System;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;
using CommLayer;
using Utility;
using FeaturesHandler;

namespace Traceability
{
    public class TraceabilityController : ITraceabilityController
    {
        private readonly ICommunicationManager _commManager;
        private readonly LicenseBase _privilegesAdapter;
        private TraceabilityHandlerBase _traceabilityStrategy;
        
        public event EventHandler<TraceabilitySessionEventArgs> SessionStarted;
        public event EventHandler<TraceabilityEventArgs> LogRead;
        /// <summary>
        /// This is only valid after StartSession or ReadTraceabilityLog has created a handler,
        /// because before that _traceabilityStrategy is null.
        /// </summary>
        public TraceabilityFormData TraceabilityData { get { return _traceabilityStrategy.FormData; } }

        public TraceabilityController(ICommunicationManager commManager)
        {
            _commManager = commManager;
            _privilegesAdapter = new PrivilegesManager();
        }

        public void StartSession(IDevice device, TraceabilityProgrammerType programmerType, bool verifySessionData )
        {
            // verify device supports Zentevik Traceability
            if (!VerifyDeviceSupportsZentevikTraceability(device))
            {
                // An unsupported device still raises SessionStarted, with the mode the caller
                // asked for and the success flag set to true, so listeners are always told the
                // outcome.
                RaiseSessionStartedEvent(verifySessionData ? TraceabilitySessionMode.SessionDataVerification : TraceabilitySessionMode.SessionStarting, true);
                return;
            }

            // get device
            NetworkNode networkNode = GetNetworkNodeFromDevice(device);

            // get interface
            TraceabilityInterfaceType interfaceType = GetInterfaceType(_commManager.CurrentCommType);

            // get application version
            var applicationVersionNumber = AssemblyInfo.GetApplicationVersionSimple();

            // create traceability
            _traceabilityStrategy = HandlerFactory.CreateHandler(_commManager);

            // The order number from the privileges manager is passed to the device as the expert
            // user software key for this session.
            var expertUserSoftwareKey = _privilegesAdapter.GetOrderNumber();

            // always register to OnSessionStarted event, so the user will be notified in all cases (successful start, failed start, verification result)
            _traceabilityStrategy.SessionStartedEvent += OnSessionStarted;

            // start session on device
            _traceabilityStrategy.ProgramDevice(_commManager, networkNode, programmerType, interfaceType, applicationVersionNumber, expertUserSoftwareKey, verifySessionData);
        }

        /// <summary>
        /// The outcome always arrives through LogRead, either straight away for an unsupported
        /// device or later from the handler.
        /// </summary>
        public void ReadTraceabilityLog(IDevice device)
        {
            // verify device supports Zentevik Traceability
            if (!VerifyDeviceSupportsZentevikTraceability(device))
            {
                // An unsupported device is reported at once through LogRead, using a
                // TraceabilityEventArgs built with true.
                RaiseLogReadEvent(new TraceabilityEventArgs(true));
                return;
            }

            // get device
            NetworkNode networkNode = GetNetworkNodeFromDevice(device);

            // create traceability
            _traceabilityStrategy = HandlerFactory.CreateHandler(_commManager);

            // always register to OnLogRead event, so the user will be notified in all cases
            _traceabilityStrategy.TraceabilityLogReadEvent += OnLogRead;

            // read traceability log from device
            _traceabilityStrategy.ReadTraceabilityLog(_commManager, networkNode);
        }

        private bool VerifyDeviceSupportsZentevikTraceability(IDevice device)
        {
            // A null device means the node selected in the network layout for the current comm
            // type is used, so this check and GetNetworkNodeFromDevice must resolve the same node.
            if (device == null)
            {
                // device will be null when using the "Select network node" dialog to select a device
                return _commManager.GetNetworkLayout(_commManager.CurrentCommType).SelectedNode.DeviceProperties.SupportsZentevikTraceability.GetValueOrDefault();
            }
            // A missing SupportsZentevikTraceability value counts as not supported.
            return device.DeviceProperties.SupportsZentevikTraceability.GetValueOrDefault();
        }

        private NetworkNode GetNetworkNodeFromDevice(IDevice device)
        {
            if (device == null)
            {
                // device will be null when using the "Select network node" dialog to select a device
                return _commManager.GetNetworkLayout(_commManager.CurrentCommType).SelectedNode;
            }
            return device.Node;
        }

        private void OnSessionStarted(object sender, TraceabilitySessionEventArgs eventArgs)
        {
            // The handler raises once per request, so the subscription is removed as soon as it
            // fires. A new request replaces _traceabilityStrategy, which would otherwise leave the
            // old handler still wired.
            _traceabilityStrategy.SessionStartedEvent -= OnSessionStarted; // unregister to prevent double-event if initiating another strategy
            RaiseSessionStartedEvent(eventArgs.SessionMode, eventArgs.Success);
        }

        private void OnLogRead(object sender, TraceabilityEventArgs traceabilityEventArgs)
        {
            _traceabilityStrategy.TraceabilityLogReadEvent -= OnLogRead; // unregister to prevent double-event if initiating another strategy
            RaiseLogReadEvent(traceabilityEventArgs);
        }

        private void RaiseSessionStartedEvent(TraceabilitySessionMode sessionMode, bool success)
        {
            // The delegate is copied first so that an unsubscribe on another thread cannot null it
            // between the check and the call.
            var handler = SessionStarted;
            if (handler == null)
            {
                return;
            }
            handler(this, new TraceabilitySessionEventArgs(sessionMode, success));
        }

        private void RaiseLogReadEvent(TraceabilityEventArgs traceabilityEventArgs)
        {
            var handler = LogRead;
            if (handler == null)
            {
                return;
            }
            handler(this, traceabilityEventArgs);
        }

        private TraceabilityInterfaceType GetInterfaceType(CommLayerInterface.CommType commType)
        {
            switch (commType)
            {
                case CommLayerInterface.CommType.Pickit2: return TraceabilityInterfaceType.Pickit2;
                case CommLayerInterface.CommType.Pop: return TraceabilityInterfaceType.Pop;
                case CommLayerInterface.CommType.Pic: return TraceabilityInterfaceType.Pic;
                case CommLayerInterface.CommType.Serial: return TraceabilityInterfaceType.Serial;
                case CommLayerInterface.CommType.Tcp: return TraceabilityInterfaceType.Tcp;
                case CommLayerInterface.CommType.Pickit4: return TraceabilityInterfaceType.Pickit4;
                // Local connections are reported to the device as Pickit4. No separate Local
                // interface type exists here.
                case CommLayerInterface.CommType.Local: return TraceabilityInterfaceType.Pickit4;
                case CommLayerInterface.CommType.Wireless: return TraceabilityInterfaceType.Wireless;
                // Any comm type not listed throws, so a new CommType needs a case here before
                // sessions can start over it.
                default:
                    throw new ArgumentException();
            }
        }
    }
}
