/*
 * Menu item for the tray menu that keeps a form and, when clicked, raises its own Click event
 * carrying that form in its arguments.
 */
using System;
using System.Windows.Forms;

namespace velriBex
{
    public delegate void TrayiconMenuItemEventHandler(Object sender, TrayiconMenuItemEventArgs e);

    public class TrayiconMenuItemEventArgs : EventArgs
    {
        private Form form;

        public TrayiconMenuItemEventArgs(Form form)
        {
            this.form = form;
        }
        public Form Form
        {
            get
            {
                return this.form;
            }
        }
    }

    /// <summary>
    /// A tray menu item whose Click hands on the form it was made with.
    /// </summary>
    public class TrayiconMenuItem : MenuItem
    {
        private Form form;

        /// <summary>
        /// This hides MenuItem.Click: handlers attached through a MenuItem reference go to the base
        /// event and receive no form.
        /// </summary>
        public new event TrayiconMenuItemEventHandler Click;

        public TrayiconMenuItem(Form form)
        {
            this.form = form;
        }
        protected override void OnClick(EventArgs e)
        {
            // Handlers of the base Click run first.
            base.OnClick(e);
            if (this.Click != null)
            {
                this.Click(this, new TrayiconMenuItemEventArgs(this.form));
            }
        }
    }
}
