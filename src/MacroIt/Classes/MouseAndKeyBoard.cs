using System.Runtime.InteropServices;
namespace MacroIt.Classes
{
    /// <summary>
    /// Thin wrappers over user32 input calls. Each press is sent with no delay between down and up.
    /// </summary>
    public class MouseAndKeyBoard
    {
        #region Mouse
        public const int MOUSEEVENTF_MOVE = 0x0001;
        public const int MOUSEEVENTF_LEFTDOWN = 0x0002;
        public const int MOUSEEVENTF_LEFTUP = 0x0004;
        public const int MOUSEEVENTF_RIGHTDOWN = 0x0008;
        public const int MOUSEEVENTF_RIGHTUP = 0x0010;
        public const int MOUSEEVENTF_MIDDLEDOWN = 0x0020;
        public const int MOUSEEVENTF_MIDDLEUP = 0x0040;
        public const int MOUSEEVENTF_WHEEL = 0x0800;
        public const int MOUSEEVENTF_ABSOLUTE = 0x8000;
        #endregion Mouse
        #region KeyBoard
        public const int KEYEVENTF_EXTENDEDKEY = 0x0001;
        public const int KEYEVENTF_KEYDOWN = 0x0000; //Hex 0
        public const int KEYEVENTF_KEYUP = 0x0002; //Hex 2
        public const int VK_MENU = 0x12;
        public const int VK_CONTROL = 0x11;
        public const int VK_SHIFT = 0x10;
        #endregion KeyBoard
        /// <summary>
        /// mouse_event with dx and dy of 0 and no MOVE flag acts at the current cursor position.
        /// This is why each click method calls MoveMouse first.
        /// </summary>
        [DllImport("user32")]
        public static extern void mouse_event(int dwFlags, int dx, int dy, int cButtons, int dwExtraInfo);
        [DllImport("user32")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);
        [DllImport("user32")]
        public static extern int SetCursorPos(int x, int y);
        [DllImport("user32")]
        public static extern int GetCursorPos(ref POINTAPI pt);
        public struct POINTAPI
        {
            public int x;
            public int y;
        }
        public MouseAndKeyBoard()
        {
        }
        /// <summary>
        /// The result of GetCursorPos is not checked; if it fails, (0, 0) is returned.
        /// </summary>
        public POINTAPI GetMousePosition()
        {
            POINTAPI pnt = new POINTAPI();
            GetCursorPos(ref pnt);
            return pnt;
        }
        /// <summary>
        /// Screen coordinates in pixels. The return value of SetCursorPos is ignored.
        /// </summary>
        public void MoveMouse(int x, int y)
        {
            SetCursorPos(x, y);
        }
        public void LeftMouseDown()
        {
            mouse_event(MOUSEEVENTF_LEFTDOWN, 0, 0, 0, 0);
        }
        public void LeftMouseUp()
        {
            mouse_event(MOUSEEVENTF_LEFTUP, 0, 0, 0, 0);
        }
        public void RightMouseDown()
        {
            mouse_event(MOUSEEVENTF_RIGHTDOWN, 0, 0, 0, 0);
        }
        public void RightMouseUp()
        {
            mouse_event(MOUSEEVENTF_RIGHTUP, 0, 0, 0, 0);
        }
        public void MiddleMouseDown()
        {
            mouse_event(MOUSEEVENTF_MIDDLEDOWN, 0, 0, 0, 0);
        }
        public void MiddleMouseUp()
        {
            mouse_event(MOUSEEVENTF_MIDDLEUP, 0, 0, 0, 0);
        }
        public void LeftMouseClick(int x, int y)
        {
            this.MoveMouse(x, y);
            this.LeftMouseDown();
            this.LeftMouseUp();
        }
        /// <summary>
        /// Two down/up pairs sent back to back, close enough together to fall within the system
        /// double-click time.
        /// </summary>
        public void LeftMouseDoubleClick(int x, int y)
        {
            this.MoveMouse(x, y);
            this.LeftMouseDown();
            this.LeftMouseUp();
            this.LeftMouseDown();
            this.LeftMouseUp();
        }
        public void RightMouseClick(int x, int y)
        {
            this.MoveMouse(x, y);
            this.RightMouseDown();
            this.RightMouseUp();
        }
        public void RightMouseDoubleClick(int x, int y)
        {
            this.MoveMouse(x, y);
            this.RightMouseDown();
            this.RightMouseUp();
            this.RightMouseDown();
            this.RightMouseUp();
        }
        public void MiddleMouseClick(int x, int y)
        {
            this.MoveMouse(x, y);
            this.MiddleMouseDown();
            this.MiddleMouseUp();
        }
        public void MiddleMouseDoubleClick(int x, int y)
        {
            this.MoveMouse(x, y);
            this.MiddleMouseDown();
            this.MiddleMouseUp();
            this.MiddleMouseDown();
            this.MiddleMouseUp();
        }
        /// <summary>
        /// The cast keeps only the low byte, so 321 becomes 65 and 256 becomes 0.
        /// </summary>
        public void KeyDown(int KeyCode)
        {
            this.KeyDown((byte)KeyCode);
        }
        public void KeyDown(byte KeyCode)
        {
            keybd_event(KeyCode, 0x45, KEYEVENTF_KEYDOWN, 0);
        }
        public void KeyUp(int KeyCode)
        {
            this.KeyUp((byte)KeyCode);
        }
        public void KeyUp(byte KeyCode)
        {
            keybd_event(KeyCode, 0x45, KEYEVENTF_KEYUP, 0);
        }
        public void PressKey(int KeyCode)
        {
            this.PressKey((byte)KeyCode);
        }
        public void PressKey(byte KeyCode)
        {
            this.KeyDown(KeyCode);
            this.KeyUp(KeyCode);
        }
        public void PressKeyCombo(int KeyCode, bool bShift, bool bControl, bool bAlt)
        {
            this.PressKeyCombo((byte)KeyCode, bShift, bControl, bAlt);
        }
        /// <summary>
        /// Modifiers go down in the order Control, Alt, Shift. They come up in that same order once
        /// the key has been pressed and released.
        /// </summary>
        public void PressKeyCombo(byte KeyCode, bool bShift, bool bControl, bool bAlt)
        {
            if (bControl == true)
            {
                this.KeyDown(VK_CONTROL);
            }
            if (bAlt == true)
            {
                this.KeyDown(VK_MENU);
            }
            if (bShift == true)
            {
                this.KeyDown(VK_SHIFT);
            }
            this.PressKey(KeyCode);
            if (bControl == true)
            {
                this.KeyUp(VK_CONTROL);
            }
            if (bAlt == true)
            {
                this.KeyUp(VK_MENU);
            }
            if (bShift == true)
            {
                this.KeyUp(VK_SHIFT);
            }
        }
    }
}
