using System.Drawing;
using System.Windows.Forms;

namespace station
{
    /// <summary>
    /// Splash for other servers: a timer drives StationHandler and repaints the form, whose paint
    /// draws the status through StatusStringNew.Draw; the form closes when the handler says it can.
    /// </summary>
    public class FormSplashNew : Form
    {
        private readonly StationHandler _Handler;
        private readonly Timer _Timer;
        private readonly StatusStringNew _Status;

        public FormSplashNew(StationHandler.SetupType st, string stationDir, string restArgv, bool is1C, bool isKillEzvitInfo)
        {
            _Handler = new StationHandler(st, stationDir, restArgv, is1C, isKillEzvitInfo);

            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 250);
            BackgroundImage = Properties.Resources.ZSplash_2;
            BackgroundImageLayout = ImageLayout.Stretch;
            DoubleBuffered = true;

            // Only gives the drawing area and font: the text is painted on the form itself.
            _Status = new StatusStringNew();
            _Status.SetBounds(10, 220, 380, 24);
            _Status.Visible = false;
            Controls.Add(_Status);

            _Timer = new Timer();
            _Timer.Interval = 200;
            _Timer.Tick += delegate
            {
                _Handler.OnTimer(_Timer, CloseSplash, ShowStatus);
                Invalidate();
            };
            _Timer.Enabled = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            _Status.Draw(e.Graphics);
        }

        private void ShowStatus(string text, bool isError)
        {
            _Status.Text = text;
        }

        private void CloseSplash()
        {
            if (_Handler.CanClose)
            {
                Close();
            }
        }
    }
}
