// Stand-in for the OutlookStyleControls OutlookBar control, which no registry serves: its buttons
// are drawn as stacked rows from the top, and a click on a row selects it and raises ButtonClicked.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace OutlookStyleControls
{
    public class OutlookBar : Control
    {
        private const int ButtonHeight = 32;
        private OutlookBarButton selectedButton;

        public OutlookBar()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Buttons = new List<OutlookBarButton>();
        }

        public delegate void ButtonClickEventHandler(object sender, ButtonClickEventArgs e);

        public event ButtonClickEventHandler ButtonClicked;

        public List<OutlookBarButton> Buttons { get; private set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < Buttons.Count; i++)
            {
                Rectangle row = new Rectangle(0, i * ButtonHeight, Width - 1, ButtonHeight - 1);
                Color back = Buttons[i] == selectedButton ? SystemColors.Highlight : SystemColors.Control;
                Color fore = Buttons[i] == selectedButton ? SystemColors.HighlightText : ForeColor;
                using (Brush brush = new SolidBrush(back))
                {
                    e.Graphics.FillRectangle(brush, row);
                }
                e.Graphics.DrawRectangle(SystemPens.ControlDark, row);
                TextRenderer.DrawText(e.Graphics, Buttons[i].Text, Font, new Rectangle(row.X + 6, row.Y, row.Width - 6, row.Height), fore, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int index = e.Y / ButtonHeight;
            if (index < Buttons.Count)
            {
                selectedButton = Buttons[index];
                Invalidate();
                if (ButtonClicked != null)
                {
                    ButtonClicked(this, new ButtonClickEventArgs(selectedButton));
                }
            }
        }

        public class ButtonClickEventArgs : EventArgs
        {
            public ButtonClickEventArgs(OutlookBarButton selectedButton)
            {
                SelectedButton = selectedButton;
            }

            public OutlookBarButton SelectedButton { get; private set; }
        }
    }
}
