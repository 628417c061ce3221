// STAND-IN for System.ComponentModel.Design.ByteViewer (System.Design): Mono's ByteViewer throws
// NotImplementedException in every member and has no scroll bar. Compiled into NAND_Prog where it is
// built off Windows (see src/NAND_Prog.csproj); it takes the place of the framework's class there.
// Only the members myByteViewer uses: a VScrollBar in Controls, SetBytes, ScrollChanged, GrowStyle,
// and the hex lines drawn as the real viewer shows them (address, 16 bytes, their characters).
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace System.ComponentModel.Design
{
    public class ByteViewer : Panel
    {
        private const int BytesPerLine = 16;
        private const int VisibleLines = 15;

        private readonly VScrollBar _scrollBar = new VScrollBar();
        private byte[] _bytes = new byte[0];
        private int _firstLine;

        public ByteViewer()
        {
            DoubleBuffered = true;
            _scrollBar.Dock = DockStyle.Right;
            _scrollBar.SmallChange = 1;
            _scrollBar.LargeChange = VisibleLines;
            _scrollBar.ValueChanged += (object sender, EventArgs e) => ScrollChanged(sender, e);
            Controls.Add(_scrollBar);
        }

        public TableLayoutPanelGrowStyle GrowStyle { get; set; }

        public virtual void SetBytes(byte[] bytes)
        {
            _bytes = bytes ?? new byte[0];
            int lines = (_bytes.Length + BytesPerLine - 1) / BytesPerLine;
            _scrollBar.Minimum = 0;
            _scrollBar.Maximum = Math.Max(lines - 1, 0);
            _firstLine = 0;
            Invalidate();
        }

        protected virtual void ScrollChanged(object source, EventArgs e)
        {
            _firstLine = _scrollBar.Value;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int lineHeight = Font.Height + 2;
            int lines = (_bytes.Length + BytesPerLine - 1) / BytesPerLine;
            for (int line = _firstLine, y = 4; line < lines && y < ClientSize.Height; line++, y += lineHeight)
                TextRenderer.DrawText(e.Graphics, Line(line), Font, new Point(4, y), ForeColor);
        }

        private string Line(int line)
        {
            var hex = new StringBuilder((line * BytesPerLine).ToString("X8") + "   ");
            var text = new StringBuilder();
            for (int i = line * BytesPerLine; i < (line + 1) * BytesPerLine; i++)
            {
                hex.Append(i < _bytes.Length ? _bytes[i].ToString("X2") + " " : "   ");
                if (i < _bytes.Length)
                    text.Append(_bytes[i] >= 0x20 && _bytes[i] < 0x7F ? (char)_bytes[i] : '.');
            }
            return hex + "  " + text;
        }
    }
}
