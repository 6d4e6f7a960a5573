/*
 * Models an order's identity for traceability records: an abstract base carries the order id and a
 * validity flag, and each subclass turns it into display text. Regular orders add a sub-order
 * number. Alphabetic orders, and the expert orders derived from them, put an uppercased prefix
 * before the id.
 */
using System;
using System.Globalization;

namespace Traceability
{
    public abstract class OrderInformation
    {
        protected OrderInformation(long orderId)
        {
            ValidOrderIds = true;
            OrderId = orderId;
        }
        
        /// <summary>
        /// The chained constructor first sets ValidOrderIds to true, and this body then overwrites
        /// it with the caller's value.
        /// </summary>
        protected OrderInformation(long orderId, bool validOrderIds) : this(orderId)
        {
            ValidOrderIds = validOrderIds;
        }

        public long OrderId { get; }
        public bool ValidOrderIds { get; }

    }

    public class RegularOrderInformation : OrderInformation
    {
        public RegularOrderInformation(long orderId, int subOrderId, bool validOrderIds) : base(orderId, validOrderIds)
        {
            SubOrderId = subOrderId;
        }

        public int SubOrderId { get; }

        public override string ToString()
        {
            // A zero sub-order prints the bare id, so OrderId 1234 gives "1234" with no separator
            // or suffix.
            if (SubOrderId == 0)
            {
                return OrderId.ToString(CultureInfo.InvariantCulture);
            }
            return string.Format(TraceabilityStrings.RegularOrderInformationFormat, OrderId, SubOrderId);
        }
    }

    public class ExpertOrderInformation : AlphabeticOrderInformation
    {
        public ExpertOrderInformation(long orderId, string prefixCharacter) : base(orderId, prefixCharacter) {}

        public override string ToString()
        {
            // Expert orders are shown in the prefix form of the base class.
            return base.ToString();
        }
    }

    public class AlphabeticOrderInformation : OrderInformation
    {
        /// <summary>
        /// This calls the one-argument base constructor, so ValidOrderIds is always true for
        /// alphabetic and expert orders.
        /// </summary>
        public AlphabeticOrderInformation(long orderId, string prefixCharacter) : base(orderId)
        {
            PrefixCharacter = prefixCharacter;
        }

        public string PrefixCharacter { get; set; }

        public override string ToString()
        {
            // The prefix and the id are joined with no separator, so prefix "a" with id 1234 gives
            // "A1234".
            return PrefixCharacter.ToUpper(CultureInfo.InvariantCulture) + OrderId;
        }
    }
}
