/*
 * Holds the wizard's shared state and builds it from the ini file named by Program.IniFile, so
 * Program must set that path before the constructor runs. The constructor reads the "." section,
 * exports each value as a process environment variable so later values can refer to it as %Name%,
 * loads the license text, and lists the installed input languages that have an entry in
 * [Collates]. Assigning Action rebuilds Tasks from the matching "Action:" section. DoStart then
 * runs those tasks in order on a pool thread and enables the page buttons that fit the outcome.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using nTasks;

namespace WPFree
{
    public class Model : BasePropertyChanged
    {
        /// <summary>
        /// Set by the background loop in DoStart when a task ends with a negative State; it decides
        /// whether Next becomes Done or only Exit is enabled.
        /// </summary>
        bool isError;

        string _windowTitle = string.Empty;
        public string WindowTitle
        {
            get
            {
                return _windowTitle;
            }
            set
            {
                SetProperty(value, ref _windowTitle, "WindowTitle");
            }
        }

        string _action = string.Empty;
        /// <summary>
        /// The setter always calls SetTaskFromAction after storing the value, so assigning Action
        /// is what fills Tasks; Ini must already be loaded by then.
        /// </summary>
        public string Action
        {
            get
            {
                return _action;
            }
            set
            {
                SetProperty(value, ref _action, "Action");
                this.SetTaskFromAction();
            }
        }

        string _appName = string.Empty;
        public string AppName
        {
            get
            {
                return _appName;
            }
            set
            {
                SetProperty(value, ref _appName, "AppName");
            }
        }

        string _appVer = string.Empty;
        public string AppVer
        {
            get
            {
                return _appVer;
            }
            set
            {
                SetProperty(value, ref _appVer, "AppVer");
            }
        }

        string _appFolder = string.Empty;
        public string AppFolder
        {
            get
            {
                return _appFolder;
            }
            set
            {
                SetProperty(value, ref _appFolder, "AppFolder");
            }
        }

        string _appLicense = string.Empty;
        public string AppLicense
        {
            get
            {
                return _appLicense;
            }
            set
            {
                SetProperty(value, ref _appLicense, "AppLicense");
            }
        }

        string _appXaml = string.Empty;
        public string AppXaml
        {
            get
            {
                return _appXaml;
            }
            set
            {
                SetProperty(value, ref _appXaml, "AppXaml");
            }
        }

        string _appIcon = string.Empty;
        public string AppIcon
        {
            get
            {
                return _appIcon;
            }
            set
            {
                SetProperty(value, ref _appIcon, "AppIcon");
            }
        }

        string _license = string.Empty;
        public string License
        {
            get
            {
                return _license;
            }
            set
            {
                SetProperty(value, ref _license, "License");
            }
        }

        /// <summary>
        /// Each command runs KvpUrl and carries, as Data, a [Licenses] key paired with its value
        /// after environment variables are expanded.
        /// </summary>
        ObservableCollection<RelayCommand<KeyValuePair<string, string>>> _licenses = new ObservableCollection<RelayCommand<KeyValuePair<string, string>>>();
        public ObservableCollection<RelayCommand<KeyValuePair<string, string>>> Licenses
        {
            get
            {
                return _licenses;
            }
            set
            {
                SetProperty(value, ref _licenses, "Licenses");
            }
        }

        /// <summary>
        /// Only installed input languages whose culture name is a key in [Collates]; en-US is added
        /// when none match, so the list is never empty after construction.
        /// </summary>
        ObservableCollection<CultureInfo> _inputCultures = new ObservableCollection<CultureInfo>();
        public ObservableCollection<CultureInfo> InputCultures
        {
            get
            {
                return _inputCultures;
            }
            set
            {
                SetProperty(value, ref _inputCultures, "InputCultures");
            }
        }

        /// <summary>
        /// Index into InputCultures; pageOptions' exit handler in Program reads it to pick the
        /// collation.
        /// </summary>
        private int _selectedCulture = 0;
        public int SelectedCulture
        {
            get
            {
                return _selectedCulture;
            }
            set
            {
                SetProperty(value, ref _selectedCulture, "SelectedCulture");
            }
        }

        private Ini _ini;
        public Ini Ini
        {
            get
            {
                return _ini;
            }
            set
            {
                SetProperty(value, ref _ini, "Ini");
            }
        }

        ObservableCollection<Task> _tasks = new ObservableCollection<Task>();
        /// <summary>
        /// A change is reported only when a different collection instance is assigned; adds and
        /// clears inside the collection are reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<Task> Tasks
        {
            get
            {
                return _tasks;
            }
            set
            {
                if (_tasks!=value)
                {
                    _tasks = value;
                    Changed("Tasks");
                }
            }
        }

        ObservableCollection<string> _actionChoices = new ObservableCollection<string>();
        public ObservableCollection<string> ActionChoices
        {
            get
            {
                return _actionChoices;
            }
            set
            {
                if (_actionChoices!=value)
                {
                    _actionChoices = value;
                    Changed("ActionChoices");
                }
            }
        }

        public Model()
        {
            // Order matters here: each value is exported before later values are expanded, so
            // WindowTitle's default "%AppName% Setup" becomes "Foo Setup" when AppName is Foo.
            using (new Log())
            {
                // Setup and Layout are not offered as choices; Program.Init assigns them directly.
                ActionChoices.Add("Repair");
                ActionChoices.Add("Uninstall");

                /// find resources

                string iniFile = Program.IniFile;

                // The defaults sit beside the running executable and share its base name, for
                // example C:\x\setup.exe gives C:\x\setup.txt, .ico and .xaml.
                string appLicense = Path.ChangeExtension(Assembly.GetEntryAssembly().Location, ".txt");
                string appIcon = Path.ChangeExtension(Assembly.GetEntryAssembly().Location, ".ico");
                string appXaml = Path.ChangeExtension(Assembly.GetEntryAssembly().Location, ".xaml");

                // Exported so that ini values may contain %Desktop% and %AppSetupFolder%.
                Environment.SetEnvironmentVariable("Desktop", Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
                Environment.SetEnvironmentVariable("AppSetupFolder", Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));

                Ini = new Ini(iniFile);

                // A missing section yields the shared empty Ini, so every GetPropOrDefault below
                // falls back to its default instead of failing.
                var secView = Ini.SecOrEmpty(".");
                var secCulls = Ini.SecOrEmpty("Collates");

                AppName = secView.GetPropOrDefault("AppName", "Callavio Universe");
                Environment.SetEnvironmentVariable("AppName", AppName);
                
                AppVer = secView.GetPropOrDefault("AppVer", "preview");
                Environment.SetEnvironmentVariable("AppVer", AppVer);
                
                // Expanded before export, so %AppFolder% holds the full path, for example with
                // %ProgramFiles% already resolved.
                AppFolder = Environment.ExpandEnvironmentVariables(secView.GetPropOrDefault("AppFolder", @"%ProgramFiles%\Callavio"));
                Environment.SetEnvironmentVariable("AppFolder", AppFolder);
                
                AppLicense = Environment.ExpandEnvironmentVariables(secView.GetPropOrDefault("AppLicense", appLicense));
                AppXaml = Environment.ExpandEnvironmentVariables(secView.GetPropOrDefault("AppXaml", appXaml));
                AppIcon = Environment.ExpandEnvironmentVariables(secView.GetPropOrDefault("AppIcon", appIcon));
                
                WindowTitle = Environment.ExpandEnvironmentVariables(secView.GetPropOrDefault("WindowTitle", "%AppName% Setup"));
                
                // Throws if the license file is missing; the exception leaves the constructor and
                // is shown by Program.UI.
                License = File.ReadAllText(AppLicense);

                var secLics = Ini.SecOrEmpty("Licenses");
                foreach (var name in secLics.PropsOrder)
                {
                    var cmd = new RelayCommand<KeyValuePair<string, string>>(this.KvpUrl);
                    cmd.Data = new KeyValuePair<string, string>(name, Environment.ExpandEnvironmentVariables(secLics.Props[name]));
                    Licenses.Add(cmd);
                }

                // The collection enumerates as object, hence the cast and null check.
                foreach (var lang in InputLanguage.InstalledInputLanguages)
                {
                    var language = lang as InputLanguage;
                    if (language != null)
                    {
                        if (secCulls.Props.ContainsKey(language.Culture.Name))
                        {
                            InputCultures.Add(language.Culture);
                        }
                    }
                }

                if (InputCultures.Count < 1)
                {
                    InputCultures.Add(CultureInfo.CreateSpecificCulture("en-US"));
                }

            }
        }

        /// <summary>
        /// Passes the argument's text to Process.Start; any exception is logged and swallowed so a
        /// failed launch does not stop the wizard.
        /// </summary>
        public void KvpUrl(object arg)
        {
            if (arg != null)
            {
                try
                {
                    System.Diagnostics.Process.Start(arg.ToString());
                }
                catch (Exception ex)
                {
                    Log.Exception(ex);
                }
            }
        }

        /// <summary>
        /// The section name is "Action:" plus the lowercased action, so Repair reads
        /// [Action:repair]; an unknown action finds no section and leaves Tasks empty.
        /// </summary>
        public void SetTaskFromAction()
        {
            using (new Log())
            {
                Log.Debug("Action=[{0}]", this.Action);

                Tasks.Clear();

                var secTasks = this.Ini.SecOrEmpty("Action:"+this.Action.ToLower());

                foreach (var taskKey in secTasks.PropsOrder)
                {
                    var sKey = taskKey;
                    var sVal = secTasks.Props[taskKey];

                    // Each key and value pair goes to Task.FromKVP in file order; a null result is
                    // logged as a warning and skipped, so the remaining tasks still run.
                    var task = Task.FromKVP(sKey, sVal);
                    if (task != null)
                    {
                        Tasks.Add(task);
                        Log.Debug("Task added: [{0}]", task);
                    }
                    else
                    {
                        Log.Warning("Task not found for: [{0}]=[{1}]", sKey, sVal);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the tasks on a thread pool thread so the progress page stays responsive. Tasks
        /// execute in list order and the loop stops at the first failure, leaving later tasks
        /// unrun. On success Next turns into Done with target "Window.Close()"; on failure only
        /// Exit is enabled.
        /// </summary>
        public void DoStart(PagedViewModel<Model>.Page<Model> page)
        {
            Log.Debug("Model.DoStart()");

            ThreadPool.QueueUserWorkItem((param) =>
            {
                Log.Debug("DoStart");

                foreach (var task in page.ViewModel.Model.Tasks)
                {
                    Log.Debug("Task [{0}]", task.Title);
                    task.Execute();
                    // A negative State counts as failure; zero or positive lets the loop continue.
                    if (task.State < 0)
                    {
                        isError = true;
                        break;
                    }
                }

                Log.Debug("isError [{0}]", isError);
            
                if (!isError)
                {
                    page.BtnNext.Text = "_Done";
                    page.BtnNext.Page = "Window.Close()";
                    page.BtnNext.IsEnabled = true;    
                }
                else
                {
                    page.BtnExit.IsEnabled = true;
                }
            });
        }
    }
}
