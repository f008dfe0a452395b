/*
 * A transparent user control that scrolls its text leftward like a ticker, one step per call of
 * Draw with a caller-supplied Graphics. Text, LeftPos and TextPos share a lock on the instance.
 * Draw snapshots all three, computes the next frame, draws it in silver and writes the positions
 * back. LeftPos is the x where drawing starts, with -1 meaning the text has not entered yet.
 * TextPos is the index of the first character still visible.
 */
using System.Drawing;
using System.Windows.Forms;

namespace station
{
    public class StatusStringNew : UserControl
    {
        public StatusStringNew()
        {
            _LeftPos = -1;
            _TextPos = 0;

            this.BackColor = Color.Transparent;
        }

        protected override void Dispose( bool disposing )
        {
            base.Dispose(disposing );
        }
        string _Text;
        public override string Text 
        { 
            get 
            {
                lock (this)
                    return _Text;  
            }
            set
            {
                lock (this)
                {
                    _Text = value;
                    // New text always restarts the scroll from the right edge.
                    _TextPos = 0;
                    _LeftPos = -1;
                }
            }
        }
        private int _LeftPos;
        private int LeftPos
        {
            get
            {
                lock (this)
                    return _LeftPos;
            }
            set
            {
                lock (this)
                    _LeftPos = value;
            }
        }
        private int _TextPos;
        private int TextPos
        {
            get
            {
                lock (this)
                    return _TextPos;
            }
            set
            {
                lock (this)
                    _TextPos = value;
            }
        }

        public void Draw(System.Drawing.Graphics gr)
        {
            // Reading each value once keeps one frame consistent even if Text is replaced while
            // drawing.
            string TextLocal = Text;
            int LeftPosLocal = LeftPos;
            int TextPosLocal = TextPos;
            if (string.IsNullOrEmpty(TextLocal))
                return;

            int width = ClientRectangle.Width;
            string toDraw = TextLocal.Substring(TextPosLocal);
            string s = string.Empty;
            if (toDraw.Length > 0)
            {
                int charWidth = (int)(gr.MeasureString(toDraw[0].ToString(), Font).Width + 0.5);

                if (width <= LeftPosLocal || LeftPosLocal < 0)
                {
                    //отрисовка только первого символа с левой границы контрола
                    LeftPosLocal = width - charWidth;
                    s += toDraw[0];
                }
                else if (LeftPosLocal < charWidth)
                {
                    //отрисовка всей строки начиная с левой границы контрола
                    LeftPosLocal = 0;
                    s = toDraw;
                }
                else
                {
                    //отрисовка строки с текущей позиции вывода текста
                    int i;
                    // Sums character widths until they exceed the space right of LeftPos. For
                    // example, width 100, LeftPos 60 and 10-pixel characters stop at i = 5 with
                    // lenght 50. If more characters remain, LeftPos becomes 50, one character
                    // further left.
                    float lenght = 0;
                    for (i = 0; i < toDraw.Length; i++)
                    {
                        if (lenght > width - LeftPosLocal)
                            break;
                        lenght += (int)(gr.MeasureString(toDraw[i].ToString(), Font).Width + 0.5);

                    }

                    // When the rest fits, the text moves left by the width of its first character
                    // and snaps to 0 once that would reach the edge.
                    if (i < toDraw.Length - 1)
                        //до конца строки что-то осталось, надо будет прокручивать текст дальше
                        LeftPosLocal = width - (int)lenght;
                    else if (LeftPosLocal > charWidth)
                        //рисуем оставшую часть строки 
                        LeftPosLocal -= charWidth;
                    else
                        LeftPosLocal = 0;


                    s = toDraw;
                }

                //объявляем вертикальную позицию вывода текста
                int heightText = (int)(gr.MeasureString("W", Font).Height + 0.5);
                // Centres the line vertically using the height of W, then adds the control's Top
                // to that offset.
                int topText = Top + (ClientRectangle.Height - heightText) / 2;
                //собственно вывод текста
                gr.DrawString(s, Font, Brushes.Silver, LeftPosLocal, topText);

                // At the left edge each frame drops one leading character. After the last one the
                // cycle restarts from the right edge, so TextPos stays below the text length for
                // the next Substring.
                if (LeftPosLocal == 0)
                {
                    TextPosLocal++;
                    if (TextPosLocal >= TextLocal.Length)
                    {
                        TextPosLocal = 0;
                        LeftPosLocal = -1;
                    }
                }


                LeftPos = LeftPosLocal;
                TextPos = TextPosLocal;


            }
        }
    }
}
