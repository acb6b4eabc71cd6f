using System;
using Microsoft.Scripting.Hosting;
using System.Windows.Forms;
using System.IO;

namespace ArmyBodger.Core
{
    /// <summary>
    /// Single shared Python engine and scope, so variables set by one script are visible to every
    /// later script.
    /// </summary>
    public class ScriptCore
    {
        protected ScriptEngine engine;
        protected ScriptScope scope;

        private static ScriptCore instance;

        private ScriptCore() //default private to prevent creation outside the instance()
        {
            //Create the engine and scope.
            engine = IronPython.Hosting.Python.CreateEngine();
            scope = engine.CreateScope();
            // Exposes this core and the engine to scripts before anything runs, so loaded files
            // can call back into it.
            AddVariable("Core", this);
            AddVariable("py", engine);
            AddVariable("MessageBox", IronPython.Runtime.Types.DynamicHelpers.GetPythonTypeFromType(typeof(MessageBox)));
            Execute("import sys");
        }

        /// <summary>
        /// Created lazily on first use; the check is not locked, so concurrent first calls could
        /// build two engines.
        /// </summary>
        public static ScriptCore Instance
        {
            get
            {
                if (instance == null)
                    instance = new ScriptCore();
                return instance;
            }
        }

        public void AddVariable(string name, object value)
        {
            scope.SetVariable(name, value);
        }

        /// <summary>
        /// Script failures are shown in a dialog instead of thrown, so callers carry on after a bad
        /// file.
        /// </summary>
        public void LoadFile(string file)
        {
            try
            {
                engine.ExecuteFile(file, scope);
            }
            catch (Exception ex)
            {
                ShowExecptionDialog(file, ex);
            }
        }


        /// <summary>
        /// Returns null both when the script fails and when its result is null, so callers cannot
        /// tell them apart.
        /// </summary>
        public dynamic Execute(string script)
        {
            try
            {
                return engine.Execute(script, scope);
            }
            catch (Exception ex)
            {
                ShowExecptionDialog(script, ex);
            }
            return null;
        }

        public ScriptEngine GetEngine()
        {
            return engine;
        }
        public void SetOutputStream(Stream output)
        {
            var runtime = scope.Engine.Runtime;
            runtime.IO.SetOutput(output, new StreamWriter(output));
        }

        public void ShowExecptionDialog(string script, Exception ex)
        {
            // Syntax errors carry a line number, so the message includes it; other errors report
            // only their text.
            if (ex is Microsoft.Scripting.SyntaxErrorException)
            {
                var exception = (Microsoft.Scripting.SyntaxErrorException)ex;
                AddVariable("__errorMessage", "Python error in function \"" + script + "\", Line " + exception.Line + ": " + ex.Message);
                // The dialog is raised by running Python, through the MessageBox that the
                // constructor put into the scope.
                ShowErrorMessage();
            }
            else
            {
                AddVariable("__errorMessage", "Python error in function \"" + script + "\": " + ex.Message);
                ShowErrorMessage();
            }
        }

        /// <summary>
        /// Runs the dialog script on the engine itself, not through Execute, so a scope whose
        /// MessageBox fails falls back to the plain dialog instead of reporting that failure again
        /// without end.
        /// </summary>
        private void ShowErrorMessage()
        {
            try
            {
                engine.Execute("MessageBox.Show(__errorMessage)", scope);
            }
            catch
            {
                MessageBox.Show(scope.GetVariable<string>("__errorMessage"));
            }
        }
    }
}
