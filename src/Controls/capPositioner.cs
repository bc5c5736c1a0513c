/*
 * Lays out nine buttons in a three-by-three grid that fills the control and highlights the one
 * matching the selected caption position. A click sets the selection through the property and then
 * raises SelectionChanged; setting SelectedPosition from code only repaints the highlight and
 * raises no event.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BraraVia.Controls
{
    /// <summary>
    /// Nine buttons in a 3x3 grid, one for each CaptionPosition; the pressed one is the selection.
    /// </summary>
    public class capPositioner : UserControl
    {
        public delegate void OnSelectionChanged();
        public event OnSelectionChanged SelectionChanged;

        private readonly Button[] _buttons = new Button[9];
        private CaptionPosition _selected = CaptionPosition.TOP_LEFT;

        public capPositioner()
        {
            for (int i = 0; i < 9; i++)
            {
                Button b = new Button();
                b.Tag = (CaptionPosition)i;
                // b is declared inside the loop, so each handler reads the Tag of its own button
                // rather than the last one created.
                b.Click += delegate { SelectedPosition = (CaptionPosition)b.Tag; if (SelectionChanged != null) SelectionChanged(); };
                _buttons[i] = b;
                Controls.Add(b);
            }
            LayoutButtons();
            ShowSelection();
        }

        /// <summary>The buttons are in CaptionPosition order: row by row, left to right.</summary>
        public CaptionPosition SelectedPosition
        {
            get { return _selected; }
            set { _selected = value; ShowSelection(); }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            LayoutButtons();
        }

        private void LayoutButtons()
        {
            // Integer division leaves any remainder unused: a 100-pixel-wide control gives
            // 33-pixel columns and one spare pixel at the right.
            int w = ClientSize.Width / 3, h = ClientSize.Height / 3;
            for (int i = 0; i < 9; i++)
                _buttons[i].SetBounds((i % 3) * w, (i / 3) * h, w, h);
        }

        private void ShowSelection()
        {
            // The match relies on button index i equalling the enum's integer value.
            for (int i = 0; i < 9; i++)
                _buttons[i].BackColor = (i == (int)_selected) ? SystemColors.Highlight : SystemColors.Control;
        }
    }
}
