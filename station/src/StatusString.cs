/*
 * Scrolls a status string in from the right edge and off to the left, one step every 200 ms on a
 * WinForms timer. Each tick repaints the whole control white and moves the draw position left by
 * about one character width. Once the text reaches the left edge, each tick drops its first
 * character until none remain, then scrolling starts again from the right. Setting Text restarts
 * the scroll, and the position fields are read and written under a lock on the timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace station
{
	public class StatusString: UserControl
	{
		private Timer _Timer;
		// Empty, not null: Mono reads Text when it creates the window and cannot take a null one.
		private string _Text = string.Empty;
		private int _LeftPos;
		private int _TextPos;
		
		public StatusString(): base()
		{
			// A _LeftPos of -1 marks no position yet, so the next tick places the first character
			// at the right edge.
			_LeftPos = -1;
			_TextPos = 0;
			_Timer = new Timer();
			_Timer.Interval = 200;
			_Timer.Tick += Timer_Tick;
			_Timer.Enabled = true;
		}
		
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			_Timer.Enabled = false;
			_Timer.Dispose();
			_Timer = null;
		}
		
		public override string Text
		{
			get
			{
				lock(_Timer)
					return _Text;
			}
			
			set
			{
				lock(_Timer)
				{
					_Text = value;
					_TextPos = 0;
					_LeftPos = -1;
				}
			}
		}
		
		private int LeftPos
		{
			get
			{
				lock(_Timer)
					return _LeftPos;
			}
			
			set
			{
				lock(_Timer)
					_LeftPos = value;
			}
		}
		
		private int TextPos
		{
			get
			{
				lock(_Timer)
					return _TextPos;
			}
			
			set
			{
				lock(_Timer)
					_TextPos = value;
			}
		}
		
		private void Timer_Tick(object sender, EventArgs e)
		{
			string text = Text;
			int leftPos = LeftPos;
			int textPos = TextPos;
			if (string.IsNullOrEmpty(text)) return;
			
			using(Graphics g = this.CreateGraphics())
			{
				int width = this.ClientRectangle.Width;
				string cur_text = text.Substring(textPos);
				string new_text = string.Empty;
				if (cur_text.Length > 0)
				{
					int str0W = (int)(g.MeasureString(cur_text[0].ToString(), this.Font).Width + 0.5);
				
					if (width <= leftPos || leftPos < 0)
					{
						leftPos = width - str0W;
						new_text += cur_text[0];
					}
					else if (leftPos < str0W)
					{
						leftPos = 0;
						new_text = cur_text;
					}
					else
					{
						// Moves left by how far the text overflows the space to its right; e.g.
						// width 100, 8-pixel characters, leftPos 92: the loop stops at i = 2 with
						// fullWidth 16, giving leftPos 84.
						float fullWidth = 0;
                        int i = 0;
                        for(; i<cur_text.Length; i++)
						{
							if (fullWidth > width - leftPos) break;
							fullWidth += (int)(g.MeasureString(cur_text[i].ToString(), this.Font).Width + 0.5);
						}
					
						if (i < cur_text.Length - 1)
							leftPos = width - (int)fullWidth;
						else
							if (leftPos > str0W)
								leftPos -= str0W;
						else
							leftPos = 0;
						new_text = cur_text;
					}								
				
					int sH = (int)(g.MeasureString("W", this.Font).Height + 0.5);
					sH = (this.ClientRectangle.Height - sH) / 2;
					
					g.FillRectangle(Brushes.White, this.ClientRectangle);
					g.DrawString(new_text, this.Font, Brushes.Black, leftPos, sH);
				
					if (leftPos == 0)
					{
						textPos++;
						if (textPos >= text.Length)
						{
							textPos = 0;
							leftPos = -1;
						}
					}

					LeftPos = leftPos;
					TextPos = textPos;
				}
			}
		}
	}
}
