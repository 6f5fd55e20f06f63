using Microsoft.Office.Core;

namespace ValvoLio.OL.Addin
{
    /// <summary>
    /// One toolbar button with its click handler; disposing it detaches the handler and removes the
    /// button.
    /// </summary>
    class ButtonWrap : ComObjectBase
    {
        private _CommandBarButtonEvents_ClickEventHandler _Click = null;

        internal ButtonWrap(CommandBarButton button, _CommandBarButtonEvents_ClickEventHandler click)
            : base(button)
        {
            _Click = click;
            button.Click += _Click;
        }

        public override void Dispose()
        {
            CommandBarButton button = (CommandBarButton)this.ComObject;
            if (button != null)
            {
                button.Click -= _Click;
                button.Delete(true);
            }
            base.Dispose();
        }
    }
}
