using System;
using System.Linq;
using Traceability;

/// <summary>
/// Internal class used to transform an OrderString into OrderId/SubOrderId or user ids,
/// and to convert timestamps.
/// OrderString format: [OrderId][-][SubOrderId]
/// Numeric user id: 100 * OrderId + SubOrderId
/// Alphabetic user id: MIN_ALPHABETIC_USER_ID + letter index * MAX_USER_ID_FOREACH_LETTER + OrderId
/// </summary>
internal static class OrderIdCodec
{
    /// <summary>
    /// Largest order id that still fits the numeric user id: 100 * 9999999999 + 99 = 999999999999,
    /// which is MAX_USER_ID.
    /// </summary>
    private const long MAX_ORDER_ID = 9999999999;
    private const int MAX_SUB_ORDER_ID = 99;
    private const long MAX_USER_ID = 999999999999;
    /// <summary>
    /// Alphabetic ids start one above MAX_USER_ID, so the numeric and alphabetic ranges never
    /// overlap.
    /// </summary>
    private const long MIN_ALPHABETIC_USER_ID = 1000000000000;
    private const long MAX_ALPHABETIC_USER_ID = 1000026000000;
    /// <summary>
    /// Each letter owns a block of one million ids, so the prefixed order id must stay below
    /// 1000000 to keep within its letter.
    /// </summary>
    private const long MAX_USER_ID_FOREACH_LETTER = 1000000;
    private const string CORRECT_PREFIX_REGEX = "[a-z]";
    private const int ASCII_LOWER_CASE_A_VALUE = 97;
    /// <summary>
    /// Get OrderId and SubOrderID from orderString.
    /// </summary>
    /// <param name="orderString">Order string</param>
    /// <param name="orderId">Order Id</param>
    /// <param name="subOrderId">SubOrder Id</param>
    internal static void ParseOrderString(string orderString, out long orderId, out int subOrderId)
    {
        if (orderString == null)
        {
            throw new ArgumentNullException("orderString");
        }
        orderId = 0;
        subOrderId = 0;
        // Text after a second dash is ignored; only the first two parts are read.
        string[] orderIdAndOrderSubId = orderString.Split(new char[] { '-' });
        // Non-digits are stripped first, so "A12b3-4" yields order id 123. An empty or digit-free
        // part leaves the id at zero.
        string first = RemoveNonNumericCharacters(orderIdAndOrderSubId[0]);
        long tempOrderId;
        if (long.TryParse(first, out tempOrderId))
        {
            orderId = tempOrderId;
            // Values above the maximum are clamped rather than rejected; digit runs too long for a
            // long fail TryParse and leave zero.
            if (orderId > MAX_ORDER_ID)
            {
                orderId = MAX_ORDER_ID;
            }
        }
        if (orderIdAndOrderSubId.Length >= 2)
        {
            string second = RemoveNonNumericCharacters(orderIdAndOrderSubId[1]);

            int tempSubOrderId;
            if (int.TryParse(second, out tempSubOrderId))
            {
                subOrderId = tempSubOrderId;
            }

            // Clamped so ComposeOrderNumber never throws on a parsed sub-order id.
            if (subOrderId > MAX_SUB_ORDER_ID)
            {
                subOrderId = MAX_SUB_ORDER_ID;
            }
        }
    }

    /// <summary>
    /// Check if an orderString starts with an alphabetic char.
    /// </summary>
    /// <param name="orderString">Order String</param>
    /// <param name="prefix">Lower case first char when it is alphabetic, otherwise empty</param>
    /// <returns>True if orderString starts with an alphabetic char</returns>
    internal static bool ParseAlphabeticPrefix(string orderString, out string prefix)
    {
        string prefixToReturn = string.Empty;
        prefix = prefixToReturn;
        if (string.IsNullOrWhiteSpace(orderString))
        {
            return false;
        }
        // Trim before taking the first char so leading spaces do not hide the prefix; invariant
        // culture keeps the lowering stable across locales.
        var typedOrderString = orderString.Trim().ToLower(System.Globalization.CultureInfo.InvariantCulture);
        var tempPrefixChar = typedOrderString.First();
        prefixToReturn = tempPrefixChar.ToString(System.Globalization.CultureInfo.InvariantCulture);
        // Only ASCII a-z match, so the letter index used by ComposePrefixedId stays within 0-25.
        var isAlphabetic = System.Text.RegularExpressions.Regex.Match(prefixToReturn, CORRECT_PREFIX_REGEX).Success;
        if (isAlphabetic)
        {
            prefix = prefixToReturn;
        }
        return isAlphabetic;
    }

    /// <summary>
    /// All digits anywhere in the string are joined, so "b42" gives 42; no digits or an int
    /// overflow gives 0.
    /// </summary>
    internal static int ParseNumericSuffix(string orderString)
    {
        var orderId = RemoveNonNumericCharacters(orderString);
        int result;
        if (int.TryParse(orderId, out result))
            return result;
        return 0;
    }

    /// <summary>
    /// Obtains UserId from OrderId and SubOrderID
    /// </summary>
    /// <param name="orderId">Order Id</param>
    /// <param name="subOrderId">SubOrder Id</param>
    /// <returns>User Id</returns>
    internal static long ComposeOrderNumber(long orderId, int subOrderId)
    {
        if (orderId < 0 || orderId > MAX_ORDER_ID)
        {
            throw new ArgumentException(string.Format(TraceabilityStrings.OrderRangeMessage, "orderId", "0-" + MAX_ORDER_ID), "orderId");
        }
        if (subOrderId < 0 || subOrderId > MAX_SUB_ORDER_ID)
        {
            throw new ArgumentException(string.Format(TraceabilityStrings.OrderRangeMessage, "subOrderId", "0-" + MAX_SUB_ORDER_ID), "subOrderId");
        }

        // Two decimal digits hold the sub-order id, e.g. order 1234 and sub-order 5 give 123405.
        return 100 * orderId + subOrderId;
    }

    /// <summary>
    /// Expects a lower case a-z prefix as returned by ParseAlphabeticPrefix; an empty prefix throws
    /// on the index. orderId is not range checked here.
    /// </summary>
    internal static long ComposePrefixedId(long orderId, string prefix)
    {
        var prefixChar = System.Text.Encoding.ASCII.GetBytes(prefix.ToCharArray())[0];
        // Letter index: 'a' gives 0, 'c' gives 2, so order 42 with prefix "c" becomes
        // 1000000000000 + 2000000 + 42 = 1000002000042.
        var letterPart = prefixChar - ASCII_LOWER_CASE_A_VALUE;

        return MIN_ALPHABETIC_USER_ID + MAX_USER_ID_FOREACH_LETTER * letterPart + orderId;
    }

    /// <summary>
    /// Get OrderId and SubOrderId from userId
    /// </summary>
    /// <param name="userId">User Id</param>
    /// <param name="orderId">Order Id</param>
    /// <param name="subOrderId">SubOrder Id</param>
    /// <param name="validOrderIds">True if userId is within the numeric user id range</param>
    internal static void SplitUserId(long userId, out long orderId, out int subOrderId, out bool validOrderIds)
    {
        // Integer division undoes ComposeOrderNumber: 123405 gives order 1234 and sub-order 5.
        orderId = userId / 100;
        subOrderId = (int)(userId - 100 * orderId);
        // Out of range ids still produce split values; callers must check this flag before using
        // them.
        validOrderIds = userId >= 0 && userId <= MAX_USER_ID;
    }

    /// <summary>
    /// Get OrderId and prefix letter from an alphabetic userId
    /// </summary>
    /// <param name="userId">User Id</param>
    /// <param name="prefix">Prefix letter</param>
    /// <returns>Order Id</returns>
    internal static long SplitAlphabeticUserId(long userId, out string prefix)
    {
        // Only meaningful when IsAlphabeticUserId is true; otherwise the quotient falls outside
        // a-z.
        var extendedUserId = userId - MIN_ALPHABETIC_USER_ID;
        var quotient = (int)(extendedUserId / MAX_USER_ID_FOREACH_LETTER);

        // Leaves the order id inside the letter block: 1000002000042 gives quotient 2 (prefix "c")
        // and order 42.
        extendedUserId -= MAX_USER_ID_FOREACH_LETTER * quotient;

        prefix = new System.Text.ASCIIEncoding().GetString(new byte[] { (byte)(ASCII_LOWER_CASE_A_VALUE + quotient) });

        return extendedUserId;
    }


    /// <summary>
    /// Validates a long value to check if it is within the alphabetic user id range
    /// </summary>
    /// <param name="userId">User Id</param>
    /// <returns>True if userId is an alphabetic user id</returns>
    internal static bool IsAlphabeticUserId(long userId)
    {
        // Upper bound is exclusive: 26 letter blocks of one million.
        return (userId >= MIN_ALPHABETIC_USER_ID && userId < MAX_ALPHABETIC_USER_ID);
    }

    /// <summary>
    /// Converts DateTime to returned Timestamp format
    /// </summary>
    /// <param name="time">DateTime instance</param>
    /// <returns>Long Timestamp value</returns>
    internal static long ToTimeStamp(DateTime time)
    {
        // Whole minutes since year 1 UTC; seconds are truncated, so a round trip loses sub-minute
        // precision.
        var timeOrigin = new DateTime(0001, 01, 01, 0, 0, 0, DateTimeKind.Utc);
        return (long)(time.ToUniversalTime() - timeOrigin).TotalMinutes;
    }

    /// <summary>
    /// Converts Returned timestamp format to DateTime
    /// </summary>
    /// <param name="timeStamp">long Timestamp value</param>
    /// <returns>DateTime instance</returns>
    internal static DateTime FromTimeStamp(long timeStamp)
    {
        var timeOrigin = new DateTime(0001, 01, 01, 0, 0, 0, 0, DateTimeKind.Utc);
        // Stored values are UTC-based; the result is converted back to local time for display.
        return timeOrigin.AddMinutes(timeStamp).ToLocalTime();
    }

    private static string RemoveNonNumericCharacters(string s)
    {
        // char.IsNumber also accepts non-ASCII digits and numeric symbols, which may then fail to
        // parse.
        return s.Where(char.IsNumber).Aggregate(string.Empty, (current, c) => current + c);
    }
}
