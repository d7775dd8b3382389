/*
 * Measures the pixel height of a single-line TextBox and of a borderless single-line RichTextBox
 * for a given font, and caches each height on a shared object. Instance keeps one object per Font
 * reference and replaces it, with its cached heights, when a different Font object is passed.
 * TextBoxHeight measures synchronously with a temporary TextBox. EditBoxHeight only places an
 * off-screen RichTextBox, and its value is filled in when that box raises ContentsResized, so it
 * can still read 0 right after the call.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NormeTor.Daminion.ClientCommon.Classes
{
    public class MSSonOfABitchContentsResizedEventCracker
    {

        static volatile MSSonOfABitchContentsResizedEventCracker _instance = null;
        private int _editBoxHeight;

        private System.Drawing.Font _font = null;
        private static System.Drawing.Font _fontCashed = null;

        public MSSonOfABitchContentsResizedEventCracker() { }

        public static MSSonOfABitchContentsResizedEventCracker Instance(Font font)
        {
            // The font is matched by reference, not by value, so an equal but distinct Font object
            // still builds a new instance with empty caches. The check is repeated inside the lock
            // so two threads cannot both create an instance.
            if ((_instance == null) || !object.ReferenceEquals(_fontCashed, font))
            {
                lock (typeof(MSSonOfABitchContentsResizedEventCracker))
                {
                    if ((_instance == null) || !object.ReferenceEquals(_fontCashed, font))
                    {
                        _instance = new MSSonOfABitchContentsResizedEventCracker();
                        _instance._font = font;
                        _fontCashed = font;
                    }
                }
            }

            return _instance;
        }


        public int EditBoxHeight
        {
            get
            {
                // Zero means "not measured yet"; any nonzero height reported by
                // rel_ContentsResized is kept for the instance's lifetime.
                if (_editBoxHeight == 0)
                {
                    RichTextBox rel = new RichTextBox();
                    // A copy of the caller's font is used so that the later rel.Font.Dispose()
                    // releases only this copy.
                    rel.Font = new Font(_font, FontStyle.Regular);
                    rel.BorderStyle = BorderStyle.None;
                    rel.Multiline = false;
                    rel.Text = StringResources.GetString(262606617);
                    rel.ContentsResized += rel_ContentsResized;
                    // The panel sits at (-300, -300) so it stays outside the visible area of the
                    // first open form; with no open form it has no parent at all.
                    Panel panel = new Panel() { Location = new System.Drawing.Point(-300, -300) };
                    if (System.Windows.Forms.Application.OpenForms.Count > 0)
                    {
                        panel.Parent = System.Windows.Forms.Application.OpenForms[0];
                    }
                    rel.Parent = panel;
                }

                return _editBoxHeight;
            }
        }

        private int _textBoxHeight = 0;
        public int TextBoxHeight
        {
            get
            {
                if (_textBoxHeight == 0)
                {
                    using (TextBox tb = new TextBox())
                    {
                        // As in EditBoxHeight, the copied font lets tb.Font.Dispose() leave the
                        // caller's font alone.
                        tb.Font = new Font(_font, FontStyle.Regular);
                        tb.Text = StringResources.GetString(262606617);
                        Panel panel = new Panel() { Location = new System.Drawing.Point(-300, -300) };
                        if (System.Windows.Forms.Application.OpenForms.Count > 0)
                        {
                            panel.Parent = System.Windows.Forms.Application.OpenForms[0];
                        }
                        tb.Parent = panel;
                        // The height is read while the control is still parented; then the panel
                        // leaves the form, and the font is released.
                        _textBoxHeight = tb.Height;
                        panel.Dispose();
                        tb.Font.Dispose();
                    }
                }

                return _textBoxHeight;
            }
        }



        /// <summary>
        /// Only the first reported height is stored; NewRectangle.Height is the height the rich
        /// text box needs for its one-line text.
        /// </summary>
        private void rel_ContentsResized(object sender, ContentsResizedEventArgs e)
        {
            if (_editBoxHeight == 0)
            {
                _editBoxHeight = e.NewRectangle.Height;
            }
            // Once measured, the box, its panel and its font are released after this event returns.
            RichTextBox rel = (RichTextBox)sender;
            rel.ContentsResized -= rel_ContentsResized;
            rel.BeginInvoke(new MethodInvoker(delegate { rel.Parent.Dispose(); rel.Font.Dispose(); }));
        }
    }
}
