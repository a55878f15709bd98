using System;
using System.Collections;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
namespace MacroIt.Classes
{
    /// <summary>
    /// Holds a list of steps and plays them on the calling thread, one after another, optionally
    /// looping. Each step catches its own errors and raises OnMacroError, so one failing step does
    /// not stop the rest.
    /// </summary>
    public class Macro
    {
        #region Events
        public class MacroEventArgs : EventArgs
        {
            public Macro Macro;
            public MacroEventArgs(Macro mMacro)
            {
                Macro = mMacro;
            }
        }
        public class MacroErrorArgs : EventArgs
        {
            public Exception err;
            public Macro Macro;
            public string Text;

            public MacroErrorArgs(Macro mMacro, Exception merr, string mtext)
            {
                err = merr;
                Macro = mMacro;
                Text = mtext;
            }
        }
        public class MacroItemEventArgs : EventArgs
        {
            public Macro Macro;
            public MacroItem Item;
            public int Index;
            public bool Running;

            public MacroItemEventArgs(Macro mMacro, MacroItem mItem, int mIndex, bool mRunning)
            {
                Macro = mMacro;
                Item = mItem;
                Index = mIndex;
                Running = mRunning;
            }
        }
        public delegate void MacroEventDelegate(object sender, MacroEventArgs e);
        public delegate void MacroErrorDelegate(object sender, MacroErrorArgs e);
        public delegate void MacroItemDelegate(object sender, MacroItemEventArgs e);
        public event MacroEventDelegate OnMacroStart;
        public event MacroEventDelegate OnMacroStop;
        public event MacroEventDelegate OnMacroLoop;
        public event MacroErrorDelegate OnMacroError;
        public event MacroItemDelegate OnMacroItemRun;
        private void Do_OnMacroStart(Macro mMacro)
        {
            if (OnMacroStart == null)
            {
                return;
            }
            OnMacroStart(mMacro, new MacroEventArgs(mMacro));
        }
        private void Do_OnMacroStop(Macro mMacro)
        {
            if (OnMacroStop == null)
            {
                return;
            }
            OnMacroStop(mMacro, new MacroEventArgs(mMacro));
        }
        private void Do_OnMacroLoop(Macro mMacro)
        {
            if (OnMacroLoop == null)
            {
                return;
            }
            OnMacroLoop(mMacro, new MacroEventArgs(mMacro));
        }
        private void Do_OnMacroError(Macro mMacro, Exception merr, string mtext)
        {
            if (OnMacroError == null)
            {
                return;
            }
            OnMacroError(mMacro, new MacroErrorArgs(mMacro, merr, mtext));
        }
        /// <summary>
        /// A handler may set Running to false on the event arguments to stop the macro. The current
        /// item is still executed after that, and the loop ends once it returns.
        /// </summary>
        private void Do_OnMacroItemRun(Macro mMacro, MacroItem mItem, int mIndex, bool mRunning)
        {
            if (OnMacroItemRun == null)
            {
                return;
            }
            MacroItemEventArgs mie = new MacroItemEventArgs(mMacro, mItem, mIndex, mRunning);            
            OnMacroItemRun(mMacro, mie);
            if (mie.Running == false)
            {
                StopMacro();
            }
        }
        #endregion Events

        #region External Methods
        [DllImport("Kernel32.dll")]
        private static extern bool Beep(int frequency, int duration);
        [DllImport("winmm.dll")]
        private static extern bool PlaySound(string pszSound, IntPtr hmod, uint fdwSound);
        #endregion External Methods

        /// <summary>
        /// Cleared by StopMacro, PauseMacro and CloseMacro. The playback loop checks it around
        /// every step, and the pause timer checks it once per second.
        /// </summary>
        public bool Running = false;
        public int CurrentItem = 0;
        public MacroItemCollection Items = new MacroItemCollection();
        public bool LoopMacro = false;

        public Macro()
        {
        }
        /// <summary>
        /// CloseMacro runs first, so if the file cannot be read or holds a disallowed type, Items
        /// stays empty rather than keeping the previous macro.
        /// </summary>
        public void LoadMacro(string Filename)
        {
            try
            {
                CloseMacro();
                IFormatter formatter = new BinaryFormatter();
                // Limits deserialized types to the ones a macro file is made of.
                formatter.Binder = new MacroFileBinder();
                using (Stream stream = new FileStream(Filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    Items = (MacroItemCollection)formatter.Deserialize(stream);
                }
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        /// <summary>
        /// FileMode.Create replaces any existing file of the same name.
        /// </summary>
        public void SaveMacro(string Filename)
        {
            try
            {
                IFormatter formatter = new BinaryFormatter();
                using (Stream stream = new FileStream(Filename, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    formatter.Serialize(stream, Items);
                }
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        public void CloseMacro()
        {
            try
            {
                Items.Clear();
                CurrentItem = 0;
                Running = false;
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        /// <summary>
        /// Plays synchronously. The call returns only when the list ends without looping, or when
        /// Running is cleared by a handler or during a pause.
        /// </summary>
        public void StartMacro(bool bLoop)
        {
            try
            {
                Running = true;
                this.LoopMacro = bLoop;
                CurrentItem = 0;
                Do_OnMacroStart(this);
                DoMacroCollection();
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        public void StopMacro()
        {
            try
            {
                Running = false;
                CurrentItem = 0;
                Do_OnMacroStop(this);
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        /// <summary>
        /// Unlike StopMacro, this leaves CurrentItem as it is and raises no OnMacroStop. StartMacro
        /// always begins again at index 0.
        /// </summary>
        public void PauseMacro()
        {
            try
            {
                Running = false;
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        private void DoMacroCollection()
        {
        NextPass:
            if (Running == false)
            {
                return;
            }
            // An empty list ends at once, with OnMacroStop.
            if (Items.Count <= 0)
            {
                StopMacro();
                return;
            }
            try
            {
                // Items.Count is read on every pass, so items added or removed by an event handler
                // change how far the loop runs.
                for (int i = 0; i <= Items.Count - 1; i++)
                {
                    if (Running == false)
                    {
                        return;
                    }
                    MacroItem itm = Items.Item(i);
                    CurrentItem = i;
                    Do_OnMacroItemRun(this, itm, CurrentItem, Running);
                    switch (itm.MacroType)
                    {
                        case MacroItem.ItemMacroType.Pause:
                            MacroItem_Pause(itm);
                            break;
                        case MacroItem.ItemMacroType.RunFile:
                            MacroItem_RunFile(itm);
                            break;
                        case MacroItem.ItemMacroType.PlaySound:
                            MacroItem_PlaySound(itm);
                            break;
                        case MacroItem.ItemMacroType.Beep:
                            MacroItem_Beep(itm);
                            break;
                        case MacroItem.ItemMacroType.LeftSingleClick:
                            MacroItem_LeftSingleClick(itm);
                            break;
                        case MacroItem.ItemMacroType.LeftDoubleClick:
                            MacroItem_LeftDoubleClick(itm);
                            break;
                        case MacroItem.ItemMacroType.RightSingleClick:
                            MacroItem_RightSingleClick(itm);
                            break;
                        case MacroItem.ItemMacroType.RightDoubleClick:
                            MacroItem_RightDoubleClick(itm);
                            break;
                        case MacroItem.ItemMacroType.MoveMouse:
                            MacroItem_MoveMouse(itm);
                            break;
                        case MacroItem.ItemMacroType.PressKey:
                            MacroItem_PressKey(itm);
                            break;
                        case MacroItem.ItemMacroType.SendString:
                            MacroItem_TypeText(itm);
                            break;
                        case MacroItem.ItemMacroType.RunCode:
                            MacroItem_CustomCode(itm);
                            break;
                        case MacroItem.ItemMacroType.RunRemote:
                            MacroItem_RunRemote(itm);
                            break;
                        case MacroItem.ItemMacroType.None:
                            break;
                        default:
                            break;
                    }
                    if (Running == false)
                    {
                        return;
                    }
                }
                // Each further pass starts again from the top, and OnMacroLoop is raised before it
                // begins.
                if ((LoopMacro == true) && (Running == true))
                {
                    Do_OnMacroLoop(this);
                    goto NextPass;
                }
                else
                {
                    StopMacro();
                }
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        /// <summary>
        /// Blocks for roughly SecondsToPause seconds while pumping window messages with DoEvents.
        /// The form stays responsive, and a stop or pause made meanwhile ends the wait at the next
        /// tick.
        /// </summary>
        private void MacroItem_Pause(MacroItem itm)
        {
            try
            {
                TimerState tstate = new TimerState();
                tstate.itm = itm;
                tstate.Macro = this;
                TimerCallback callback = new TimerCallback(CheckTimerStatus);
                // First tick after 1000 ms, then every 1000 ms. The callback runs on a thread-pool
                // thread and ends the wait by setting tmr to null.
                System.Threading.Timer timerItem = new System.Threading.Timer(callback, tstate, 1000, 1000);
                tstate.tmr = timerItem;
                while (tstate.tmr != null)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        private static void CheckTimerStatus(Object state)
        {
            try
            {
                TimerState cstate = (TimerState)state;
                cstate.counter++;
                // SecondsToPause 3 ends on the third tick, about 3 s. A value of 0 or below still
                // waits one tick, about 1 s.
                if ((cstate.counter >= cstate.itm.SecondsToPause) || (cstate.Macro.Running == false))
                {
                    cstate.tmr.Dispose();
                    cstate.tmr = null;
                }
            }
            catch (Exception)
            {
            }
        }
        private void MacroItem_RunFile(MacroItem itm)
        {
            try
            {
                Process.Start(itm.Filename);
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        private void MacroItem_Beep(MacroItem itm)
        {
            try
            {
                // SecondsToPause is reused as the tone length: 2 gives a 500 Hz beep lasting 2000
                // ms, and the call blocks for that time.
                Beep(500, itm.SecondsToPause * 1000);
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        private void MacroItem_PlaySound(MacroItem itm)
        {
            try
            {
                PlaySound(itm.Filename, IntPtr.Zero, 0x0001);
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        private void MacroItem_MoveMouse(MacroItem itm)
        {
            try
            {
                MouseAndKeyBoard mak = new MouseAndKeyBoard();
                mak.MoveMouse(itm.XPos, itm.YPos);
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        private void MacroItem_LeftSingleClick(MacroItem itm)
        {
            try
            {
                MouseAndKeyBoard mak = new MouseAndKeyBoard();
                mak.LeftMouseClick(itm.XPos, itm.YPos);
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        private void MacroItem_LeftDoubleClick(MacroItem itm)
        {
            try
            {
                MouseAndKeyBoard mak = new MouseAndKeyBoard();
                mak.LeftMouseDoubleClick(itm.XPos, itm.YPos);
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        private void MacroItem_RightSingleClick(MacroItem itm)
        {
            try
            {
                MouseAndKeyBoard mak = new MouseAndKeyBoard();
                mak.RightMouseClick(itm.XPos, itm.YPos);
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        private void MacroItem_RightDoubleClick(MacroItem itm)
        {
            try
            {
                MouseAndKeyBoard mak = new MouseAndKeyBoard();
                mak.RightMouseDoubleClick(itm.XPos, itm.YPos);
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        private void MacroItem_PressKey(MacroItem itm)
        {
            try
            {
                MouseAndKeyBoard mak = new MouseAndKeyBoard();
                KeyCombo k = new KeyCombo(itm.KeyData);
                mak.PressKeyCombo(k.Key_Code, k.Key_Shift, k.Key_Control, k.Key_Alt);
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        private void MacroItem_TypeText(MacroItem itm)
        {
            try
            {
                SendKeys.Send(itm.StringToSend);
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
        private void MacroItem_CustomCode(MacroItem itm)
        {
            using (CodeCompiler CCompiler = new CodeCompiler())
            {
                try
                {
                    CCompiler.OnCompileScriptError += new CodeCompiler.CompilerEventDelegate(CCompiler_OnCompileScriptError);
                    CCompiler.OnCompilerError += new CodeCompiler.CompilerErrorEventDelegate(CCompiler_OnCompilerError);
                    CCompiler.CodeToCompile = itm.CodeToRun;
                    CCompiler.Compile(true);
                }
                catch (Exception err)
                {
                    Do_OnMacroError(this, err, err.ToString());
                }
            }
        }
        /// <summary>
        /// The script did not compile, or has no class CScript: its errors go on to OnMacroError.
        /// </summary>
        private void CCompiler_OnCompileScriptError(object sender, CodeCompiler.CompilerEventArgs e)
        {
            string sText = "";
            foreach (CompilerError ce in e.CodeCompiler.results.Errors)
            {
                if (!ce.IsWarning)
                {
                    sText += ce.ToString() + Environment.NewLine;
                }
            }
            Do_OnMacroError(this, new Exception(sText), sText);
        }
        /// <summary>
        /// The script threw or has no Main: the exception goes on to OnMacroError.
        /// </summary>
        private void CCompiler_OnCompilerError(object sender, CodeCompiler.CompilerErrorArgs e)
        {
            Do_OnMacroError(this, e.err, e.Text);
        }
        private void MacroItem_RunRemote(MacroItem itm)
        {
            try
            {
                // MacroCommand 0, 1 and 2 map to START, LOOP and STOP. Any other value sends
                // START.
                string strCmd = "START";
                switch (itm.MacroCommand)
                {
                    case 0:
                        strCmd = "START";
                        break;
                    case 1:
                        strCmd = "LOOP";
                        break;
                    case 2:
                        strCmd = "STOP";
                        break;
                }
                RemoteControlClient rc = new RemoteControlClient(itm.RemoteIP, itm.RemotePort, strCmd);
                rc.StartClient();
            }
            catch (Exception err)
            {
                Do_OnMacroError(this, err, err.ToString());
            }
        }
    }
    /// <summary>
    /// Shared between MacroItem_Pause and the timer callback. tmr becoming null is the signal that
    /// the pause is over.
    /// </summary>
    internal  class TimerState
    {
        public MacroItem itm;
        public Macro Macro;
        public System.Threading.Timer tmr;
        public int counter = 0;

        public TimerState()
        {
        }
    }
    /// <summary>
    /// Allows only the types a saved MacroItemCollection consists of. CollectionBase keeps its
    /// items in an ArrayList backed by an object[], which is why those two appear. Any other type
    /// in the file throws SerializationException.
    /// </summary>
    internal sealed class MacroFileBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type.GetType returns null for an unknown type, which matches none of the entries and
            // is rejected as well.
            Type t = Type.GetType(typeName + ", " + assemblyName);
            if (t == typeof(MacroItemCollection) || t == typeof(MacroItem) || t == typeof(MacroItem.ItemMacroType)
                || t == typeof(ArrayList) || t == typeof(object[]) || t == typeof(string))
            {
                return t;
            }
            throw new SerializationException("Type not allowed in macro file: " + typeName);
        }
    }
}
