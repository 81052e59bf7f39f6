/// <summary>
/// Kind of store product passed to the billing service.
/// </summary>
public enum SkuType
{
    OTHER,
}
