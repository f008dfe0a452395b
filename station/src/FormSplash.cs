using System.Drawing;
using System.Windows.Forms;

namespace station
{
    /// <summary>
    /// Splash for a 1C server: a timer drives StationHandler, the status scrolls in a StatusString,
    /// and the form closes when the handler says it can.
    /// </summary>
    public class FormSplash : Form
    {
        private readonly StationHandler _Handler;
        private readonly Timer _Timer;
        private readonly StatusString _Status;

        public FormSplash(StationHandler.SetupType st, string stationDir, string restArgv, bool is1C)
        {
            _Handler = new StationHandler(st, stationDir, restArgv, is1C, false);

            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 250);
            BackgroundImage = Properties.Resources.SplashScreen;
            BackgroundImageLayout = ImageLayout.Stretch;

            _Status = new StatusString();
            _Status.Dock = DockStyle.Bottom;
            _Status.Height = 24;
            Controls.Add(_Status);

            _Timer = new Timer();
            _Timer.Interval = 100;
            _Timer.Tick += delegate { _Handler.OnTimer(_Timer, CloseSplash, ShowStatus); };
            _Timer.Enabled = true;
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
