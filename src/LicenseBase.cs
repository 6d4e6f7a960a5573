/// <summary>
/// The licence as the traceability module sees it: the order number of the licence in use.
/// </summary>
internal interface LicenseBase
{
    string GetOrderNumber();
}
