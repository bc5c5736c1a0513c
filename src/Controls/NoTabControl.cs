using System.Drawing;
using System.Windows.Forms;

namespace BraraVia
{
    /// <summary>A TabControl whose tab strip is hidden while ShowTabs is false.</summary>
    public class NoTabControl : TabControl
    {
        private bool _showTabs = true;

        public bool ShowTabs
        {
            get { return _showTabs; }
            set
            {
                _showTabs = value;
                // With fixed 1-pixel tabs and no appearance, the strip takes no visible room.
                SizeMode = value ? TabSizeMode.Normal : TabSizeMode.Fixed;
                ItemSize = value ? new Size(0, 0) : new Size(0, 1);
                Appearance = value ? TabAppearance.Normal : TabAppearance.FlatButtons;
            }
        }
    }
}
