/*
 * Entry point of the setup wizard. PreIni finds the ini file and reads RunElevated from it; when
 * elevation is required and missing, the program starts itself again through the runas verb,
 * waits, returns that child's exit code and shows no UI. Otherwise UI builds the Model and pages
 * in Init, picks the first page and Action, and starts the App. Exit codes are 0, -1 when the UI
 * throws, -3 when relaunching fails, or whatever the elevated child returned.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Security.Principal;

namespace WPFree
{
    public class Program
    {
        /// <summary>
        /// STAThread is needed for the WPF and Windows Forms UI; a nonzero result from PreIni, or
        /// NeedsUI cleared by it, skips the UI entirely.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            int ret = 0;

            using (new Log())
            {
                ret = PreIni(args);
                if (ret==0 && NeedsUI)
                {
                    ret = Log.Result(UI(args));
                }
            }

            return ret;
        }

        /// <summary>
        /// find the ini file and determine if we should run elevated
        /// </summary>
        static int PreIni(string[] args)
        {
            // Looks beside the executable first, then in a setup subfolder, for example
            // C:\x\setup.exe gives C:\x\setup.ini, then C:\x\setup\setup.ini.
            IniFile = Path.ChangeExtension(Assembly.GetEntryAssembly().Location, ".ini");
            if (! File.Exists(IniFile))
            {
                IniFile = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), Path.Combine("setup", Path.GetFileName(IniFile)));
            }
            var ini = new Ini(IniFile);
            var sec = ini.SecOrEmpty(".");
            // Only the exact value 1 requests elevation; Load has already trimmed the value, so
            // surrounding spaces do not matter.
            var run = sec.GetPropOrEmpty("RunElevated") == "1";
            if (run && !IsElevated)
            {
                // The parent only waits for the elevated copy, which shows the UI itself, so the
                // parent must not open a second one.
                NeedsUI = false;
                return Elevate(args);
            }

            return 0;
        }

    
        /// <summary>
        /// try to elevate current process to run elevated to proceed with setup
        /// </summary>
        /// <param name="cmdArgs">all args passed to application ready to be passed on to a new process</param>
        static int Elevate(string[] cmdArgs)
        {
            using (new Log())
            {
                int ret = 0;

                Log.Verbose("IsElevated = {0}", IsElevated);

                if (!IsElevated)
                {
                    try
                    {
                        var parameters = string.Empty;
                        // Each argument is escaped, wrapped in quotes and joined with single
                        // spaces, so the args a and b"c become "a" "b\"c".
                        foreach (var arg in cmdArgs)
                        {
                            var param = "\"" + EscapeArg(arg) + "\"";
                            if (!string.IsNullOrEmpty(parameters))
                            {
                                param = " " + param;
                            }
                            parameters += param;
                        }
                        Log.Verbose("Args = [{0}]", parameters);

                        // UseShellExecute must be true for the runas verb to show the elevation
                        // prompt; declining it makes Start throw, which gives -3.
                        var ps = new System.Diagnostics.ProcessStartInfo(Assembly.GetEntryAssembly().Location, parameters)
                        {     
                            UseShellExecute = true,
                            Verb = "runas"
                        };

                        System.Diagnostics.Process proc = new System.Diagnostics.Process(){
                            EnableRaisingEvents = true,
                            StartInfo = ps
                        };
                        proc.Start();

                        // NEED exit code from elevated process
                        proc.WaitForExit();
                        // Waiting lets this process hand the elevated run's exit code back to its
                        // own caller.
                        ret = proc.ExitCode;   
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(ex);
                        ret = -3;
                    }
                }

                return Log.Result(ret);
            }
        }

        /// <summary>
        /// Escapes for the Windows argument parser: backslashes before a quote are doubled and the
        /// quote is escaped, and trailing backslashes are doubled because a closing quote follows.
        /// Examples: a\"b becomes a\\\"b and c:\dir\ becomes c:\dir\\; null becomes empty text.
        /// </summary>
        static string EscapeArg(string arg)
        {
            var escaped = Regex.Replace(arg ?? string.Empty, @"(\\*)""", @"$1$1\""");
            return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
        }

        /// <summary>
        /// Create the Model/PagedViewModel with Pages (views). Implements the main control logic.
        /// </summary>
        static int Init(string[] args)
        {
            using (new Log())
            {
                bool onlyPageProgress = false;

                foreach (var arg in args)
                {
                    // The /layout switch is matched case-insensitively.
                    if (arg.ToLower() == "/layout")
                    {
                        onlyPageProgress = true;
                        break;
                    }
                }

                var model = new Model();
                ViewModel = new PagedViewModel<Model>(model);

                // Next targets form the flow License, Third, Options, Review, Progress; the
                // maintenance page Choice jumps straight to Review.
                var pageLicense = new PagedViewModel<Model>.Page<Model>(ViewModel, "pageLicense", "License Agreement", "Please read the following license agreement carefully before installing "+model.AppName+".");
                pageLicense.BtnNext.Text = "I _Agree >";
                pageLicense.BtnNext.Page = "pageThird";
                pageLicense.BtnBack.IsEnabled = false;

                var pageOptions = new PagedViewModel<Model>.Page<Model>(ViewModel, "pageOptions", "Similar Things Search Options", "Configure the installation options.");
                pageOptions.BtnNext.Page = "pageReview";
                // Looks the chosen culture up in [Collates] and exports "/SQLCOLLATION=" plus that
                // value as %AppSqlCollate% for the task values to use; an unlisted culture gets
                // the text en-US. Example: de-DE=X gives /SQLCOLLATION=X.
                pageOptions.OnExit = (page) =>
                {
                    var intl = page.ViewModel.Model.InputCultures[page.ViewModel.Model.SelectedCulture];
                    var sqlCollate = "/SQLCOLLATION=" + page.ViewModel.Model.Ini.SecOrEmpty("Collates").GetPropOrDefault(intl.Name, "en-US");
                    Environment.SetEnvironmentVariable("AppSqlCollate", sqlCollate);
                    Log.Verbose("Culture.Name=[{0}], %AppSqlCollate%=[{1}]", intl.Name, Environment.ExpandEnvironmentVariables("%AppSqlCollate%"));
                };

                var pageReview = new PagedViewModel<Model>.Page<Model>(ViewModel, "pageReview", "Review", "Review the installation process tasks and press \"Start\" to begin installation.");
                pageReview.BtnNext.Text = "_Start";
                pageReview.BtnNext.Page = "pageProgress";
                pageReview.BtnBack.IsEnabled = false;
                pageReview.BtnExit.IsEnabled = true;

                var pageProgress = new PagedViewModel<Model>.Page<Model>(ViewModel, "pageProgress", "Progress", "Please wait while " + model.AppName + " installation is being processed.");
                pageProgress.BtnNext.IsEnabled = false;
                pageProgress.BtnBack.IsEnabled = false;
                pageProgress.BtnExit.IsEnabled = false;
                // Entering the progress page starts the tasks; all its buttons start disabled and
                // DoStart enables them afterwards.
                pageProgress.OnEnter = ViewModel.Model.DoStart;

                var pageChoice = new PagedViewModel<Model>.Page<Model>(ViewModel, "pageChoice", model.AppName + " Maintenance", "Change your installation of " + model.AppName + ".");
                pageChoice.BtnBack.IsEnabled = false;
                pageChoice.BtnNext.Page = "pageReview";
                pageChoice.BtnExit.IsEnabled = true;

                var pageThird = new PagedViewModel<Model>.Page<Model>(ViewModel, "pageThird", "Third Party Software", model.AppName+" uses third party software components (Prerequisites).");
                pageThird.BtnBack.IsEnabled = true;
                pageThird.BtnNext.Page = "pageOptions";
                pageThird.BtnExit.IsEnabled = true;

                ViewModel.Pages.Add(pageLicense);
                ViewModel.Pages.Add(pageThird);
                ViewModel.Pages.Add(pageOptions);
                ViewModel.Pages.Add(pageReview);
                ViewModel.Pages.Add(pageProgress);
                ViewModel.Pages.Add(pageChoice);

                Log.Debug("Model.AppFolder={0}", ViewModel.Model.AppFolder);

                // Action is set last because assigning it loads Tasks from the ini. An existing
                // AppFolder is taken as an installed copy, which leads to the maintenance page
                // with Repair; otherwise a fresh Setup starts at the license page.
                if (onlyPageProgress)
                {
                    ViewModel.ActivePage = pageReview;
                    ViewModel.Model.Action = "Layout";
                    Log.Debug("{0}", ViewModel.Model.Action);
                }
                else if (Directory.Exists(ViewModel.Model.AppFolder))
                {
                    ViewModel.ActivePage = pageChoice;
                    ViewModel.Model.Action = "Repair";
                    Log.Debug("{0}", ViewModel.Model.Action);
                }
                else
                {
                    ViewModel.ActivePage = pageLicense;
                    ViewModel.Model.Action = "Setup";
                    Log.Debug("{0}", ViewModel.Model.Action);
                }

                return Log.Result(0);
            }
        }

        /// <summary>
        /// Any exception from building the model or running the App is shown in a message box and
        /// turns into exit code -1.
        /// </summary>
        static int UI(string[] args)
        {
            using (new Log())
            {
                int ret = 0;

                try
                {
                    ret = Init(args);

                    var app = new App();
                    app.Start(ViewModel, ViewModel.Model.AppXaml, ViewModel.Model.AppIcon);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString(), "Exception");
                    ret = -1;
                }

                return Log.Result(ret);
            }
        }

        /// <summary>
        /// Set by PreIni and read by the Model constructor, so PreIni must run first.
        /// </summary>
        public static string IniFile = string.Empty;
        
        public static bool NeedsUI = true;
        
        /// <summary>
        /// Evaluated once, when the class is first used: true if the current Windows identity is in
        /// the Administrators role.
        /// </summary>
        public static bool IsElevated = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        
        /// <summary>
        /// Assigned by Init; its pages and model drive the App.
        /// </summary>
        public static PagedViewModel<Model> ViewModel = null;
    }
}
