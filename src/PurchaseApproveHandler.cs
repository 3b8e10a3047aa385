/// <summary>
/// Handles purchase approvals; GameManager.8 only aliases its StatusCode in a using.
/// </summary>
public class PurchaseApproveHandler
{
    public enum StatusCode
    {
    }
}
