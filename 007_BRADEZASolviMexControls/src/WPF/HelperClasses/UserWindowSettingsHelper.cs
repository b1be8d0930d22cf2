/*
 * Holds a window's position, size and state, read from the persisted WindowHelper.Default settings
 * and written back to them. The constructor upgrades those settings, loads them, then clamps the
 * size and finally the position to the virtual screen. SizeToFit must run first because
 * MoveIntoView subtracts the clamped size. Save stores the current values together with the device
 * name of the screen showing the main window. GetScreen and SetTargetDisplay look that device name
 * up again among the attached screens.
 */
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Controls.WPF.Properties;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace BRADEZA.SolviMex.Controls.WPF.HelperClasses
{
    public class UserWindowSettingsHelper
    {
        private double _windowHeight;
        private double _windowLeft;
        private WindowState _windowState;
        private double _windowTop;
        private double _windowWidth;
        public double WindowHeight { get => _windowHeight; set => _windowHeight = value; }
        public double WindowLeft { get => _windowLeft; set => _windowLeft = value; }
        public WindowState WindowState { get => _windowState; set => _windowState = value; }
        public double WindowTop { get => _windowTop; set => _windowTop = value; }
        public double WindowWidth { get => _windowWidth; set => _windowWidth = value; }

        public String DisplayName { get => WindowHelper.Default.DisplayDevice; }

        private void SetTargetDisplay()
        {
            string targetDeviceName = WindowHelper.Default.DisplayDevice;
            if (!string.IsNullOrEmpty(targetDeviceName))
            {
                // Device names are compared case-insensitively. If no attached screen matches, the
                // fields keep their loaded values.
                var targetScreen = Screen.AllScreens.Where(s => s.DeviceName.ToLower().Equals(targetDeviceName.ToLower())).FirstOrDefault();
                if (targetScreen != null)
                {
                    _windowLeft = targetScreen.WorkingArea.Left;
                    _windowTop = targetScreen.WorkingArea.Top;
                    _windowWidth = targetScreen.WorkingArea.Width;
                    _windowHeight = targetScreen.WorkingArea.Height;
                }
            }
        }

        /// <summary>
        /// Returns the first screen when no device is stored, and null when a stored device name
        /// matches no attached screen.
        /// </summary>
        public static Screen GetScreen()
        {
            string targetDeviceName = WindowHelper.Default.DisplayDevice;
            Screen targetScreen = null;

            if (!string.IsNullOrEmpty(targetDeviceName))
            {
                targetScreen = Screen.AllScreens.Where(s => s.DeviceName.ToLower().Equals(targetDeviceName.ToLower())).FirstOrDefault();
            }
            else
            {
                targetScreen = Screen.AllScreens.First();
            }
            return targetScreen;
        }

        public UserWindowSettingsHelper()
        {
            SettingsHelper.DoUpgrade(WindowHelper.Default);
            Load();
            SizeToFit();
            MoveIntoView();
        }

        public void MoveIntoView()
        {
            // Pulls the window back when more than half of it lies past the bottom edge. For
            // example, with a screen height of 1080, a top of 900 and a height of 400: 900 + 200 =
            // 1100 > 1080, so the top becomes 680.
            if (_windowTop + (_windowHeight / 2) > SystemParameters.VirtualScreenHeight)
            {
                _windowTop = SystemParameters.VirtualScreenHeight - _windowHeight;
            }
            if (_windowLeft + (_windowWidth / 2) > SystemParameters.VirtualScreenWidth)
            {
                _windowLeft = SystemParameters.VirtualScreenWidth - _windowWidth;
            }
            // The top and left checks run last, so a window still above or left of the virtual
            // screen is pinned to that edge even if this undoes the previous adjustment.
            if (_windowTop < SystemParameters.VirtualScreenTop)
            {
                _windowTop = SystemParameters.VirtualScreenTop;
            }
            if (_windowLeft < SystemParameters.VirtualScreenLeft)
            {
                _windowLeft = SystemParameters.VirtualScreenLeft;
            }
        }

        public void Save()
        {
            // A minimized window is not saved, so the stored values keep the last non-minimized
            // geometry and state.
            if (_windowState != WindowState.Minimized)
            {
                Screen windowScreen = Screen.FromHandle(new WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle);

                WindowHelper.Default.Top = _windowTop;
                WindowHelper.Default.Left = _windowLeft;
                WindowHelper.Default.Height = _windowHeight;
                WindowHelper.Default.Width = _windowWidth;
                WindowHelper.Default.WindowState = _windowState;

                WindowHelper.Default.DisplayDevice = windowScreen.DeviceName;
                WindowHelper.Default.Save();
            }
        }

        public void SizeToFit()
        {
            // For example, a stored height of 1500 on a 1080-high virtual screen is cut to 1080.
            // Smaller values are left alone, and no minimum is enforced.
            if (_windowHeight > SystemParameters.VirtualScreenHeight)
            {
                _windowHeight = SystemParameters.VirtualScreenHeight;
            }

            if (_windowWidth > SystemParameters.VirtualScreenWidth)
            {
                _windowWidth = SystemParameters.VirtualScreenWidth;
            }
        }

        private void Load()
        {
            _windowTop = WindowHelper.Default.Top;
            _windowLeft = WindowHelper.Default.Left;
            _windowHeight = WindowHelper.Default.Height;
            _windowWidth = WindowHelper.Default.Width;
            _windowState = WindowHelper.Default.WindowState;
        }
    }
}
