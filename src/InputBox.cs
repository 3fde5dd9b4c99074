/*
 * Shows a fixed-size modal dialog with a label, one text box and OK and Abbrechen buttons, and
 * copies the edited text back through the ref argument only when the user confirms.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace sytetoBTA
{
    /// <summary>
    /// A small modal dialog that asks for one value.
    /// </summary>
    public static class InputBox
    {
        public static DialogResult Execute(string title, string label, ref string value)
        {
            // Disposing the form at the end of this block also disposes its controls, so tb.Text
            // has to be read before the block is left.
            using (Form form = new Form())
            {
                Label lb = new Label();
                TextBox tb = new TextBox();
                Button btOK = new Button();
                Button btCancel = new Button();

                lb.Text = label;
                lb.SetBounds(9, 12, 272, 16);
                tb.Text = value;
                tb.SetBounds(12, 32, 270, 20);
                btOK.Text = "OK";
                btOK.DialogResult = DialogResult.OK;
                btOK.SetBounds(126, 64, 75, 23);
                btCancel.Text = "Abbrechen";
                btCancel.DialogResult = DialogResult.Cancel;
                btCancel.SetBounds(207, 64, 75, 23);

                form.Text = title;
                form.ClientSize = new Size(294, 98);
                form.Controls.AddRange(new Control[] { lb, tb, btOK, btCancel });
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                // Enter triggers OK and Escape triggers Cancel; each button's DialogResult closes
                // the dialog and becomes ShowDialog's result.
                form.AcceptButton = btOK;
                form.CancelButton = btCancel;

                DialogResult result = form.ShowDialog();
                // Cancel, Escape or closing the window leave value as it came in, so a caller can
                // pass a default and test the result.
                if (result == DialogResult.OK)
                {
                    value = tb.Text;
                }
                return result;
            }
        }
    }
}
