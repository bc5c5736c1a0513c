/*
 * Supplies the display items that stand for camera slots in Windows Forms lists: a combo box item
 * and a list view subitem, each holding a CameraSettings reference (null for an empty slot) and
 * building its visible text from it. The combo item's text comes from ToString, the subitem's from
 * its Text property.
 */
using System.Windows.Forms;

namespace BraraVia
{
    /// <summary>
    /// A combo box entry class
    /// </summary>
    class CamListComboEntryItem
    {
        /// <summary>
        /// Private fields
        /// </summary>
        CameraSettings _CamSetting;
        ushort _CamID;
        string _Text;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="camSetting">Basically a camera entry in combobox</param>
        /// <param name="CamID">Camera number</param>
        public CamListComboEntryItem(CameraSettings camSetting, ushort CamID)
        {
            _CamSetting = camSetting;
            _CamID = CamID;

            // The number shown is CamID + 1, right-aligned in two characters and followed by ". ";
            // CamID 4 gives " 5. " and CamID 11 gives "12. ".
            _Text = string.Format("{0,2}{1}", CamID + 1, ". ");

            // A null setting marks a free slot and gets the placeholder text instead of a
            // description.
            if (_CamSetting == null)
            {
                _Text = _Text + "<unusued>";
            }
            else
            {
                _Text = _Text + _CamSetting.UsersDescription;
            }
        }

        /// <summary>
        /// Returns the camera settings
        /// </summary>
        public CameraSettings CamSetting
        {
            get
            {
                return _CamSetting;
            }
        }

        /// <summary>
        /// Returns camera id
        /// </summary>

        public ushort CamID
        {
            get
            {
                return _CamID;
            }
        }

        /// <summary>
        /// To string
        /// </summary>
        /// <returns>Name of combo display entry</returns>
        public override string ToString()
        {
            return _Text;
        }
    }

    /// <summary>
    /// List view cell for one camera; unlike the combo item it numbers from the setting's own
    /// CamNumber, so the text is the description followed by "(n)" with n = CamNumber + 1, e.g.
    /// CamNumber 0 gives "Desc(1)".
    /// </summary>
    class CamListViewSubItem : System.Windows.Forms.ListViewItem.ListViewSubItem
    {

        CameraSettings _CamSetting;
        public CamListViewSubItem(CameraSettings camSetting)
        {
            _CamSetting = camSetting;
            if (camSetting == null)
            {
                this.Text = "<unused>";
            }
            else
            {
                this.Text = _CamSetting.UsersDescription + "(" + (_CamSetting.CamNumber + 1).ToString() + ")";
            }

        }

        public CameraSettings CamSetting
        {
            get
            {
                return _CamSetting;
            }
            // Assigning a setting rebuilds Text the same way as the constructor, so the cell shows
            // the setting it currently holds.
            set
            {
                _CamSetting = value;
                if (_CamSetting == null)
                {
                    this.Text = "<unused>";
                }
                else
                {
                    this.Text = _CamSetting.UsersDescription + "(" + (_CamSetting.CamNumber+1).ToString() + ")";
                }
            }
        }
    }

}
