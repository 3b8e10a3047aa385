// Defines the button region displayed in the MessageBox.
public enum ButtonGroup
{
    /// <summary>
    /// CancelOK is 0, so an unset field reads as CancelOK.
    /// </summary>
    CancelOK,
    OK,
    ShareOk,
    BuyCancel,
}
