/*
 * Lays out camera view controls either as a grid of equal cells or as one selected camera centered
 * in the client area. CamViewPointList holds the CameraItems in sorted order and fixes each one's
 * grid cell, while the panel's Controls hold their view controls. Mode, cell size and the computed
 * column and row counts are shared state; a mode switch or grid resize recomputes the arrangement
 * and repositions controls through RefreshLayout. Selection changes, clicks, double clicks and
 * layout changes are reported through events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

namespace BraraVia
{
    class ViewPointPanel : Panel
    {
        /// <summary>
        /// Grid columns are in Width and rows in Height; recomputed by CalculateLayout and never
        /// below 1 by 1.
        /// </summary>
        private Size _CellArrangement;
        /// <summary>
        /// Size given to each shown camera control: 320x240 in single mode, MatrixImageSize in grid
        /// mode. CalculateLayout and MoveControlToCell both read it.
        /// </summary>
        private Size _ViewPointControlSize;
        private Size _MultiViewPointControlSize;
        /// <summary>
        /// Kept equal to CamViewPointList.Count by Add and RemoveLast; the index lookups below
        /// bound themselves by it.
        /// </summary>
        private int _Count;
        /// <summary>
        /// Pixel gap between neighbouring cells and between the outer cells and the client edge.
        /// </summary>
        private int _BorderBetweenViewPointControlsSize;

        private LayOutMode _CurrentMode;
        private System.Windows.Forms.ToolTip toolTipOnCamera;

        private CameraItem _SelectedCameraControl = null;
        /// <summary>
        /// Re-sorted after each Add, so grid order follows CameraItem's comparison rather than
        /// insertion order.
        /// </summary>
        private List<CameraItem> CamViewPointList;

        public event EventHandler<CamNIdentityEventArgs> SelectedCameraChangedEvent;
        public event EventHandler<CamNIdentityEventArgs> SingleClickOnCamera;
        public event EventHandler<CamNIdentityEventArgs> DoubleClickOnCamera;
        public event EventHandler<EventArgs> LayOutChangedEvent;

        public ViewPointPanel()
        {
            this._ViewPointControlSize = new Size(320, 240);
            this._MultiViewPointControlSize = new Size(160, 120);
            this._BorderBetweenViewPointControlsSize = 2;
            _CellArrangement = this.CalculateLayout();
            _Count = 0;
            CamViewPointList = new List<CameraItem>();
            this._SelectedCameraControl = null;

            toolTipOnCamera = new ToolTip();

            toolTipOnCamera.AutoPopDelay = 4000;
            toolTipOnCamera.InitialDelay = 1000;
            toolTipOnCamera.ReshowDelay = 500;
            toolTipOnCamera.ShowAlways = true;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (_CurrentMode == LayOutMode.SingleImage)
            {
                RefreshLayout();
                return; //nothing to do, single image
            }

            if (this.Width == 0 || this.Height == 0)
                return;//avoid a crash
            _CellArrangement = CalculateLayout();
            this.RefreshLayout();
        }

        public Size MatrixImageSize
        {
            get { return this._MultiViewPointControlSize; }
            set { this._MultiViewPointControlSize = value; }
        }

        public LayOutMode LayOut
        {
            get { return _CurrentMode; }
            set { SetLayOutMode(value); }
        }

        public int count
        {
            get { return _Count; }
        }


        public CameraItem SelectedCamera
        {
            get { return _SelectedCameraControl; }
            set { SelectCamera(value); }
        }

        public void SelectFirstCamera()
        {
            if (CamViewPointList.Count == 0)
                return;

            SelectCamera(CamViewPointList.First());


        }
        /// <summary>
        /// Returns the outer panel size needed to show Arrangement cells of MatrixImageSize with
        /// all gaps and border padding; cells narrower than 160 force at least 4 by 4. Example:
        /// 160x120 cells, 3 by 2, no border gives a width of 2 + 3*162 = 488 and a height of 2 +
        /// 2*122 = 246.
        /// </summary>
        public Size GetPanelSize(Size Arrangement)
        {
            if (this._MultiViewPointControlSize.Width < 160)
            {
                if (Arrangement.Width < 4)
                    Arrangement.Width = 4;
                if (Arrangement.Height < 4)
                    Arrangement.Height = 4;
            }
            Size desiredSize = new Size();
            int paddingWidth = this.Width - this.ClientSize.Width;
            int paddingHeight = this.Height - this.ClientSize.Height;
            desiredSize.Width = paddingWidth + this._BorderBetweenViewPointControlsSize + Arrangement.Width * (this._MultiViewPointControlSize.Width + this._BorderBetweenViewPointControlsSize);
            desiredSize.Height = paddingHeight + this._BorderBetweenViewPointControlsSize + Arrangement.Height * (this._MultiViewPointControlSize.Height + this._BorderBetweenViewPointControlsSize);
            return desiredSize;
        }

        /// <summary>
        /// An index past the end returns 0 instead of throwing; a negative index still reaches the
        /// list indexer and throws.
        /// </summary>
        private Int32 CameraNumberFromCamIndex(int camIndex)
        {
            if (camIndex < this.count)
                return CamViewPointList[camIndex].CameraNumber;
            return 0;
        }
        private int CamIndexFromCameraNumber(int camNumber)
        {
            for (int i = 0; i < this.count; i++)
                if (CamViewPointList[i].CameraNumber == camNumber)
                    return i;
            return -1;
        }

        /// <summary>
        /// Counts how many cells of the current _ViewPointControlSize plus gap fit across and down
        /// the client area. Example: a 500x300 client with 160x120 cells and a 2-pixel gap gives
        /// 498/162 = 3 columns and 298/122 = 2 rows.
        /// </summary>
        private Size CalculateLayout()
        {
            Size Arrangement = new Size();

            Size Client = this.ClientSize;

            Arrangement.Width = (Client.Width - this._BorderBetweenViewPointControlsSize) / (_ViewPointControlSize.Width + this._BorderBetweenViewPointControlsSize);
            Arrangement.Height = (this.ClientSize.Height - this._BorderBetweenViewPointControlsSize) / (_ViewPointControlSize.Height + this._BorderBetweenViewPointControlsSize);

            // A client smaller than one cell still gets one column and one row, so
            // GetCellForControl never divides by zero.
            if (Arrangement.Width == 0)
                Arrangement.Width = 1;
            if (Arrangement.Height == 0)
                Arrangement.Height = 1;
            return Arrangement;
        }

        private void SetLayOutMode(LayOutMode mode)
        {

            switch (mode)
            {
                case LayOutMode.MultiImage:
                    SwitchToMultiImage();
                    break;
                case LayOutMode.SingleImage:
                    SwitchToSingleImage();
                    break;
            }
            // Listeners hear of a layout change after every call, even when the mode is unchanged
            // or matches neither case.
            EventHandler<EventArgs> handle = LayOutChangedEvent;
            if (handle != null)
            {
                EventArgs e = new EventArgs();
                handle(this, e);
            }
        }

        private void SelectCamera(CameraItem camItem)
        {
            // Null is ignored, and reselecting the current item does nothing, so neither case
            // raises SelectedCameraChangedEvent.
            if (camItem == null)
                return;
            if (this._SelectedCameraControl == camItem)
                return; //nothing to do
            CameraItem OldSelectedCam = this._SelectedCameraControl;

            this._SelectedCameraControl = camItem;
            // Only the single-image view changes on screen: the old control is hidden and the new
            // one centered. In grid mode only the field changes.
            if (this._CurrentMode == LayOutMode.SingleImage)
            {

                if (OldSelectedCam != null)
                    OldSelectedCam.CameraControl.Hide();
                this.ShowSelectedCameraCentered();
            }
            // Copying the delegate to a local before the null check keeps a handler that
            // unsubscribes in between from causing a null call; the other events use the same
            // pattern.
            EventHandler<CamNIdentityEventArgs> handler = this.SelectedCameraChangedEvent;
            if (handler != null)
                handler(this, new CamNIdentityEventArgs(this._SelectedCameraControl));
        }


        /// <summary>
        /// Centers a control of _ViewPointControlSize in the client area. If the area is smaller in
        /// either dimension, the control is pinned at (0,0) so its top-left stays visible. Example:
        /// an 800x600 client with 320x240 gives (240, 180).
        /// </summary>
        private void SetCameraLocation(WDMCamControlBase cam)
        {
            Point Location;
            if (this.ClientRectangle.Width < _ViewPointControlSize.Width || this.ClientRectangle.Height < _ViewPointControlSize.Height)
            {
                Location = new Point(0, 0);
            }
            else
                Location = new Point(this.ClientRectangle.Width / 2 - _ViewPointControlSize.Width / 2, this.ClientRectangle.Height / 2 - _ViewPointControlSize.Height / 2);
            cam.Location = Location;
        }
        /// <summary>
        /// Requires a selected camera. It is placed before being sized, because its position comes
        /// from _ViewPointControlSize and not from the control's current size.
        /// </summary>
        private void ShowSelectedCameraCentered()
        {
            this.SetCameraLocation(this._SelectedCameraControl.CameraControl);
            this._SelectedCameraControl.CameraControl.Size = _ViewPointControlSize;
            this._SelectedCameraControl.CameraControl.Show();
            toolTipOnCamera.SetToolTip(this._SelectedCameraControl.CameraControl, "Click for camera matrix");
        }

        private void MoveControlToCell(WDMCamControlBase vp, Point Cell)
        {
            // Example: cell (2,1), with 160x120 cells and a 2-pixel gap, lands at 2 + 2*162 = 326
            // from the left and 2 + 1*122 = 124 from the top.
            int leftMargin = this._BorderBetweenViewPointControlsSize + Cell.X * (_ViewPointControlSize.Width + this._BorderBetweenViewPointControlsSize);
            int topMargin = this._BorderBetweenViewPointControlsSize + Cell.Y * (_ViewPointControlSize.Height + this._BorderBetweenViewPointControlsSize);
            vp.Location = new Point(leftMargin, topMargin);
            vp.Size = _ViewPointControlSize;
            vp.Show();
        }
        /// <summary>
        /// Row-major numbering: with 3 columns, item 5 goes to column 2, row 1.
        /// </summary>
        private Point GetCellForControl(int n)
        {
            return new Point(
                n % this._CellArrangement.Width,
                n / this._CellArrangement.Width);
        }

        private void RefreshLayout()
        {
            if (_CurrentMode == LayOutMode.SingleImage)
            { //only the selected one is shown.
                if (this.count >= 1)
                {

                    this._SelectedCameraControl.CameraControl.Hide();
                    this.ShowSelectedCameraCentered();
                }
            }
            else
                for (int i = 0; i < this.Controls.Count; i++)
                {
                    // The loop counts Controls but reads CamViewPointList, so the panel must hold
                    // exactly one control per list entry.
                    CameraItem CamItem = CamViewPointList[i];
                    Point VpCell = GetCellForControl(i);
                    this.MoveControlToCell(CamItem.CameraControl, VpCell);
                    toolTipOnCamera.SetToolTip(CamItem.CameraControl, "Double click to select");
                }
        }

        private void SwitchToSingleImage()
        {
            _ViewPointControlSize = new Size(320, 240);
            _CurrentMode = LayOutMode.SingleImage;
            for (int i = 0; i < this.CamViewPointList.Count; i++)
            {
                CameraItem CamItem = CamViewPointList[i];
                CamItem.CameraControl.Hide();
            }
            if (this.CamViewPointList.Count >= 1)
                ShowSelectedCameraCentered();

        }

        private void SwitchToMultiImage()
        {
            // The cell size must change before CalculateLayout, because the column and row counts
            // are derived from it.
            _ViewPointControlSize = this._MultiViewPointControlSize;
            _CurrentMode = LayOutMode.MultiImage;
            this._CellArrangement = CalculateLayout();
            this.RefreshLayout();
        }




        public bool Add(CameraItem ci)
        {
            ci.CameraControl.Size = new Size(320, 240);
            ci.CameraControl.Location = new Point(0, 0);

            this.Controls.Add(ci.CameraControl);
            CamViewPointList.Add(ci);
            ci.CameraControl.DoubleClick += new EventHandler(vp_DoubleClick);
            ci.CameraControl.Click += new EventHandler(vp_Click);
            _Count++;

            ci.CameraControl.Show();

            this.SelectedCamera = ci;

            CamViewPointList.Sort();
            // In grid mode the new camera takes its cell.
            this.RefreshLayout();
            return true;
        }

        /// <summary>
        /// Removes the last item in sorted order, which need not be the most recently added; Last
        /// throws InvalidOperationException on an empty list. The control leaves the panel without
        /// being disposed, and the remaining cameras are not laid out again.
        /// </summary>
        public CameraItem RemoveLast()
        {
            CameraItem Ci = CamViewPointList.Last();
            // Removing a newly created delegate works because delegates compare equal when they
            // share target and method.
            Ci.CameraControl.Click -= new EventHandler(vp_Click);
            Ci.CameraControl.DoubleClick -= new EventHandler(vp_DoubleClick);
            // The setter ignores null, so a removed selected camera is unselected here.
            if (this._SelectedCameraControl == Ci)
                this._SelectedCameraControl = null;
            CamViewPointList.Remove(Ci);
            this.Controls.Remove(Ci.CameraControl);
            _Count--;
            return Ci;
        }



        /// <summary>
        /// Clicks and double clicks are forwarded as the CameraItem that owns the clicked control,
        /// with the panel as sender.
        /// </summary>
        void vp_DoubleClick(object sender, EventArgs e)
        {
            WDMCamControlBase CamController = (WDMCamControlBase)sender;
            EventHandler<CamNIdentityEventArgs> handle = DoubleClickOnCamera;
            if (handle != null)
                handle(this, new CamNIdentityEventArgs(CamController.CameraItemOwner));
        }

        void vp_Click(object sender, EventArgs e)
        {
            WDMCamControlBase CamController = (WDMCamControlBase)sender;
            EventHandler<CamNIdentityEventArgs> handle = this.SingleClickOnCamera;
            if (handle != null)
                handle(this, new CamNIdentityEventArgs(CamController.CameraItemOwner));
        }


    }

    /// <summary>
    /// Carries the CameraItem an event concerns; for SelectedCameraChangedEvent, that is the newly
    /// selected item.
    /// </summary>
    class CamNIdentityEventArgs : EventArgs
    {
        CameraItem _CamCtrl;

        public CamNIdentityEventArgs(CameraItem CamCtrl)
        {
            _CamCtrl = CamCtrl;
        }

        public CameraItem CamCtrl
        {
            get { return _CamCtrl; }
            set { _CamCtrl = value; }
        }
    }
}
