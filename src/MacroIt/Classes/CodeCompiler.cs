using System;
using System.Windows.Forms;
using System.Reflection;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;

namespace MacroIt.Classes
{
    /// <summary>
    /// Compiles the C# source held in CodeToCompile into an in-memory assembly and can run it.
    /// Results and failures are reported through the events above rather than by return value or
    /// exception.
    /// </summary>
    public class CodeCompiler : IDisposable
    {
        #region Events
        public class CompilerEventArgs : EventArgs
        {
            public CodeCompiler CodeCompiler;
            public CompilerEventArgs(CodeCompiler mCodeCompiler)
            {
                CodeCompiler = mCodeCompiler;
            }
        }
        public class CompilerErrorArgs : EventArgs
        {
            public Exception err;
            public CodeCompiler CodeCompiler;
            public string Text;

            public CompilerErrorArgs(CodeCompiler mCodeCompiler, Exception merr, string mtext)
            {
                err = merr;
                CodeCompiler = mCodeCompiler;
                Text = mtext;
            }
        }
        public delegate void CompilerEventDelegate(object sender, CompilerEventArgs e);
        public delegate void CompilerErrorEventDelegate(object sender, CompilerErrorArgs e);
        public event CompilerEventDelegate OnCompilerStart;
        public event CompilerEventDelegate OnCompilerFinish;
        public event CompilerEventDelegate OnCompileScriptError;
        public event CompilerEventDelegate OnCompileScriptStart;
        public event CompilerEventDelegate OnCompileScriptFinish;
        public event CompilerErrorEventDelegate OnCompilerError;
        private void Do_OnCompileScriptStart(CodeCompiler mCodeCompiler)
        {
            if (OnCompileScriptStart == null)
            {
                return;
            }
            OnCompileScriptStart(mCodeCompiler, new CompilerEventArgs(mCodeCompiler));
        }
        private void Do_OnCompileScriptFinish(CodeCompiler mCodeCompiler)
        {
            if (OnCompileScriptFinish == null)
            {
                return;
            }
            OnCompileScriptFinish(mCodeCompiler, new CompilerEventArgs(mCodeCompiler));
        }
        private void Do_OnCompilerStart(CodeCompiler mCodeCompiler)
        {
            if (OnCompilerStart == null)
            {
                return;
            }
            OnCompilerStart(mCodeCompiler, new CompilerEventArgs(mCodeCompiler));
        }
        private void Do_OnCompilerFinish(CodeCompiler mCodeCompiler)
        {
            if (OnCompilerFinish == null)
            {
                return;
            }
            OnCompilerFinish(mCodeCompiler, new CompilerEventArgs(mCodeCompiler));
        }
        private void Do_OnCompileScriptError(CodeCompiler mCodeCompiler)
        {
            if (OnCompileScriptError == null)
            {
                return;
            }
            OnCompileScriptError(mCodeCompiler, new CompilerEventArgs(mCodeCompiler));
        }
        private void Do_OnCompilerError(CodeCompiler mCodeCompiler, Exception merr, string mtext)
        {
            if (OnCompilerError == null)
            {
                return;
            }
            OnCompilerError(mCodeCompiler, new CompilerErrorArgs(mCodeCompiler, merr, mtext));
        }
        #endregion

        public CSharpCodeProvider provider = null;
        public ICodeCompiler compiler = null;
        public CompilerParameters options = null;
        public CompilerResults results = null;
        /// <summary>
        /// Source text for the next Compile call. CreateVariables and DisposeVariables both reset
        /// it to an empty string.
        /// </summary>
        public string CodeToCompile = "";

        public CodeCompiler()
        {
            try
            {
                CreateVariables();
            }
            catch (Exception err)
            {
                Do_OnCompilerError(this,err,err.ToString());
            }
        }
        ~CodeCompiler()
        {
            try
            {
                DisposeVariables();
            }
            catch (Exception err)
            {
                Do_OnCompilerError(this, err, err.ToString());
            }
        }
        public void Dispose()
        {
            try
            {
                DisposeVariables();
            }
            catch (Exception err)
            {
                Do_OnCompilerError(this, err, err.ToString());
            }
        }
        /// <summary>
        /// To run, the source must declare a top-level class CScript with a public parameterless
        /// constructor and a public method Main that takes no arguments. This needs CreateVariables
        /// to have run, so after Dispose call ResetCompiler before compiling again.
        /// </summary>
        public void Compile(bool RunCompiledCode)
        {
            try
            {
                Do_OnCompilerStart(this);
                results = compiler.CompileAssemblyFromSource(options, this.CodeToCompile);
                // OnCompilerFinish fires whether or not compilation produced errors. Handlers read
                // the outcome from results.Errors.
                Do_OnCompilerFinish(this);
                if (results.Errors.HasErrors)
                {
                    Do_OnCompileScriptError(this);
                    return;
                }
                if (RunCompiledCode == false)
                {
                    return;
                }
                Do_OnCompileScriptStart(this);
                // The name is looked up without a namespace, so a CScript declared inside a
                // namespace is not found and this returns null.
                object o = results.CompiledAssembly.CreateInstance("CScript");
                if (o == null)
                {
                    results.Errors.Add(new CompilerError("Can not load class", 0, 0, "", "Can not load class"));
                    Do_OnCompileScriptError(this);
                    return;
                }
                Type t = o.GetType();
                MethodInfo mi = t.GetMethod("Main");
                // A missing Main leaves mi null, and an exception thrown by the script arrives
                // wrapped in TargetInvocationException. Both land in the catch below and raise
                // OnCompilerError.
                mi.Invoke(o, null);
                Do_OnCompileScriptFinish(this);
                if (results.Errors.HasErrors)
                {
                    Do_OnCompileScriptError(this);
                    return;
                }
            }
            catch (Exception err)
            {
                Do_OnCompilerError(this, err, err.ToString());
            }
        }
        /// <summary>
        /// Rebuilds the provider and options and also clears CodeToCompile, so set the source again
        /// afterwards.
        /// </summary>
        public void ResetCompiler()
        {
            try
            {
                DisposeVariables();
                CreateVariables();
            }
            catch (Exception err)
            {
                Do_OnCompilerError(this, err, err.ToString());
            }
        }
        private void CreateVariables()
        {
            try
            {
                this.CodeToCompile = "";
                provider = new CSharpCodeProvider();
                compiler = provider.CreateCompiler();
                options = new CompilerParameters();
                options.ReferencedAssemblies.Add("System.dll");
                options.ReferencedAssemblies.Add("System.Windows.Forms.dll");
                options.GenerateExecutable = false;
                options.GenerateInMemory = true;
                options.IncludeDebugInformation = false;                
                options.MainClass = "CScript.Main";
                // Every assembly already loaded in this process from a file is referenced, so scripts
                // can use the host's own types, including those in MacroIt.Classes. Dynamic and
                // in-memory assemblies have no file to reference.
                Assembly[] asm = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly a in asm)
                {
                    if (!a.IsDynamic && a.Location != "")
                    {
                        options.ReferencedAssemblies.Add(a.Location);
                    }
                }
            }
            catch (Exception err)
            {
                Do_OnCompilerError(this, err, err.ToString());
            }
        }
        /// <summary>
        /// Clears every field, so a later Compile fails until CreateVariables runs again.
        /// </summary>
        private void DisposeVariables()
        {
            try
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
                provider = null;
                compiler = null;
                options = null;
                results = null;
                this.CodeToCompile = "";
            }
            catch (Exception err)
            {
                Do_OnCompilerError(this, err, err.ToString());
            }
        }
    }
}
