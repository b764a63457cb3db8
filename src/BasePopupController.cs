/// <summary>
/// Routes a popup button press to a callback. The base controller ignores the press. The message
/// controller fires its callback whichever button was pressed. The confirm controller passes true
/// only for Yes, so No and Close both count as declining.
/// </summary>
public class BasePopupController
{
    public enum ButtonType
    {
        Yes,
        No,
        Close
    }

    public virtual void OnButtonClick(ButtonType type)
    {

    }
}

public class MessagePopupController : BasePopupController
{
    private Callback _callback;
    public Callback Callback
    {
        set { _callback = value; }
    }

    public override void OnButtonClick(BasePopupController.ButtonType type)
    {
        _callback.SafeInvoke();
    }
}

public class ConfirmPopupController : BasePopupController
{
    private Callback<bool> _callback;
    public Callback<bool> Callback
    {
        set { _callback = value; }
    }

    public override void OnButtonClick(BasePopupController.ButtonType type)
    {
        _callback.SafeInvoke(type == BasePopupController.ButtonType.Yes);
    }
}
