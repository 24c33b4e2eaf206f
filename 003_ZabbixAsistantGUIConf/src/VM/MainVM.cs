/*
 * Backs the main window. Setting properties read and write the shared DbTools.Setting entity and
 * call SaveChanges on every assignment, while the remaining state lives in fields and reaches the
 * view through OnPropertyChanged. The constructor starts CheckProceed on a worker task.
 * CheckProceed loops every three seconds: it reads the scheduled task, checks for the agent
 * executable, looks for a running ras process, then runs rac against the RAS address and reports
 * the answer. CreateTaskCMD creates or deletes the task from AutostartEvery, TaskRunifloggedoff,
 * Login and Password. The RASIP validation indexer sets RASIPValidIP, which gates the rac run.
 */
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using ZabbixAsistantDB;
using ZabbixAsistantDB.Model;

namespace ZabbixAsistantGUIConf.VM
{
    public class MainVM : NPC, IDataErrorInfo
    {
        /// <summary>
        /// Name of the agent executable. It is tested relative to the current directory and becomes
        /// the task's action under that directory.
        /// </summary>
        private const string FileName = "MonitoringAssistant.exe";
        private bool racautodiscoverenable;
        private bool rasdetected;
        private bool rasready;
        /// <summary>
        /// Shown until the first rac run replaces it.
        /// </summary>
        private string rasautodiscoverText = "RAS Не доступен";
        private string racversion;
        private string taskhelptext;
        private bool taskexist;
        private bool filefortaskexist;
        private bool taskrunifloggedoff;
        /// <summary>
        /// Trigger repetition in minutes; replaced by the existing task's interval whenever one is
        /// found.
        /// </summary>
        private int autostartevery = 1;
        private ICommand? choseracpathcmd;
        private ICommand? createtaskcmd;      

        /// <summary>
        /// Copied once from DbTools.DB.Settings at construction, so rows added later do not appear
        /// here.
        /// </summary>
        public ObservableCollection<Settings> Settings { get; set; } = new ObservableCollection<Settings>(DbTools.DB.Settings);        


        /// <summary>
        /// Starts true so the rac run can happen before WPF has validated RASIP even once.
        /// </summary>
        public bool RASIPValidIP { get; set; } = true;

        string error = string.Empty;

        public MainVM()
        {
            // CheckProceed never returns, so this task lives as long as the process, and its
            // property changes come from a worker thread.
            System.Threading.Tasks.Task.Run(() => { CheckProceed(); });
        }


        #region Model dublicates
        public Settings CurentSetting
        {
            get { return DbTools.Setting; }
            // The setter swaps the entity that every setting property below reads from.
            set { DbTools.Setting = value; OnPropertyChanged(nameof(CurentSetting)); }
        }
        public string Header { get { return "Настройка Кластерного анализатора 1С (" + SettingsName + ")"; } }
        public string SettingsName
        {
            get { return DbTools.Setting.Name; }
        }
        public int SettingsId
        {
            get { return DbTools.Setting.Id; }
        }
        public string RACPath
        {
            get { return DbTools.Setting.RACPath; }
            set
            {
                DbTools.Setting.RACPath = value;
                // Every edit is saved at once, so a partly typed path is also written to the
                // database.
                DbTools.DB.SaveChanges();
                OnPropertyChanged();
                // RACReady and RACAutodiscoverText are refreshed because both depend on whether a
                // manual path is set.
                OnPropertyChanged(nameof(RACReady));
                OnPropertyChanged(nameof(RACAutodiscoverText));
            }
        }
        public string RASIP
        {
            get { return DbTools.Setting.RASIP; }
            // No change notification is raised here. ValidatesOnDataErrors makes WPF call the
            // indexer after each keystroke, and that call updates RASIPValidIP.
            set { DbTools.Setting.RASIP = value; DbTools.DB.SaveChanges(); }
        }

        public int RASPort
        {
            // A value of 0 is treated by CheckProceed as port 1545.
            get { return DbTools.Setting.RASPort; }
            set { DbTools.Setting.RASPort = value; DbTools.DB.SaveChanges(); }
        }

        public int Counters
        {
            get { return DbTools.Setting.Counters; }
            set { DbTools.Setting.Counters = value; DbTools.DB.SaveChanges(); }
        }
        public int Mode
        {
            // 0 means full mode and 1 means monitoring mode; FullMode and MonitoringMode are both
            // derived from it.
            get { return DbTools.Setting.Mode; }
            set { DbTools.Setting.Mode = value; DbTools.DB.SaveChanges(); }
        }

        public int ActiveUsersMinutes
        {
            get { return DbTools.Setting.ActiveUsersMinutes; }
            set { DbTools.Setting.ActiveUsersMinutes = value; DbTools.DB.SaveChanges(); }
        }
        #endregion

        public bool RACAutodiscoverenable
        {
            get { return racautodiscoverenable; }
            // Raises notifications for the hint, the text and RACReady, because all three derive
            // from this flag.
            set
            {
                racautodiscoverenable = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(RACAutodiscoverText));
                OnPropertyChanged(nameof(RACPathHint));
                OnPropertyChanged(nameof(RACReady));
            }
        }
        public bool RACReady
        {
            get
            {
                // True when a ras process was found or a path was typed. For example, no ras
                // process and an empty RACPath gives false.
                return RACAutodiscoverenable || !string.IsNullOrEmpty(RACPath);
            }
        }


        public string RACAutodiscoverText
        {
            get
            {
                // With autodiscovery off, the message depends only on whether a path has been
                // entered by hand.
                if (!racautodiscoverenable)
                {
                    if (!RACReady)
                        return "Автообнаружение недоступно, задайте путь до RAC вручную";
                    else
                        return "Автообнаружение недоступно, путь задан вручную";
                }
                else
                {
                    if (!string.IsNullOrEmpty(RACPath))
                        return "Обнаружена RAC " + RACVerison + ", но путь задан вручную";
                    else
                        return "Обнаружена и будет использоваться RAC " + RACVerison;
                }
            }
        }

        public bool RASDetected
        {
            get { return rasdetected; }
            // Set to true by CheckProceed once rac returns any output at all, whether the version
            // is compatible or not.
            set
            {
                rasdetected = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(RASAutodiscoverText));
                OnPropertyChanged(nameof(RASReady));
            }
        }
        public string? RASAutodiscoverText
        {
            get { return rasautodiscoverText; }
            set
            {
                rasautodiscoverText = value;
                OnPropertyChanged();
            }
        }
        public bool RASReady
        {
            get { return rasready; }
            set
            {
                rasready = value;
                OnPropertyChanged();
            }
        }
        public string RACPathHint
        {
            get
            {
                if (!racautodiscoverenable)
                {
                    return "Путь до утилиты RAC";
                }
                else
                {
                    return "Путь до утилиты RAC (Оставьте пустым для автообнаружения)";
                }
            }
        }
        public string RACVerison
        {
            get { return racversion; }
            set
            {
                racversion = value;
                OnPropertyChanged();
            }
        }

        public string TaskHelpText
        {
            get { return taskhelptext; }
            set
            {
                taskhelptext = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Built by CheckProceed from the running ras executable. It is used only when RACPath is
        /// empty.
        /// </summary>
        public string? RACAutodiscoveryPath { get; set; }


        public bool FullMode
        {
            get { if (Mode == 0) return true; else return false; }
            // True stores 0 and false stores 1. MonitoringMode has no setter: choosing its radio
            // button unchecks the full-mode one in the same group, and that two-way binding sets
            // Mode to 1.
            set { Mode = value ? 0 : 1; OnPropertyChanged(); OnPropertyChanged(nameof(MonitoringMode)); }
        }
        public bool MonitoringMode
        {
            get { if (Mode == 1) return true; else return false; }
        }
        public bool Log
        {
            get { return DbTools.Setting.Log; }
            set { DbTools.Setting.Log = value; DbTools.DB.SaveChanges(); }
        }
        public bool TaskExist
        {
            get { return taskexist; }
            // The notifications cover every property derived from this flag: the chip title, the
            // locked inputs and the password box.
            set
            {
                taskexist = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(TaskButtonTitle));
                OnPropertyChanged(nameof(Autostartcanchange));
                OnPropertyChanged(nameof(PasswordboxEnabled));
            }
        }
        public bool FileForTaskExist
        {
            get { return filefortaskexist; }
            set
            {
                filefortaskexist = value;
                OnPropertyChanged();
            }
        }
        public bool Autostartcanchange
        {
            // The interval and the logon option are only applied when a task is created, so they
            // are locked while one exists.
            get { return !TaskExist; }
        }
        public bool TaskRunifloggedoff
        {
            get { return taskrunifloggedoff; }
            set
            {
                taskrunifloggedoff = value; OnPropertyChanged(); OnPropertyChanged(nameof(PasswordboxEnabled));
            }
        }
        public string TaskButtonTitle
        {
            get
            {
                if (!TaskExist)
                    return "Создать задачу";
                else
                    return "Удалить задачу";
            }
        }
        public int AutostartEvery
        {
            get { return autostartevery; }
            set { autostartevery = value; OnPropertyChanged(); }
        }

        public string? Login { get; set; }
        public string? Password { get; set; }

        public bool PasswordboxEnabled
        {
            get
            {
                // Credentials are only used when creating a task that runs without a logged-on
                // user.
                return (!TaskExist && TaskRunifloggedoff);
            }
        }

        public ICommand ChoseRACPathCMD
        {
            get
            {
                // Created on first access and cached, so the binding always gets the same command.
                if (choseracpathcmd == null) choseracpathcmd = new RelayCommand(ChoseRACPath, CanExecuteChoseRACPath);
                return choseracpathcmd;
            }
            
        }

        private bool CanExecuteChoseRACPath(object param) { return true; }
        private void ChoseRACPath(object parameter)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.FileName = "rac";
            dlg.DefaultExt = ".exe";
            // The filter lists only files named rac.exe. A chosen file goes through the RACPath
            // setter, which saves it.
            dlg.Filter = "Утилита RAC (rac.exe) | rac.exe";
            bool? result = dlg.ShowDialog();
            if (result == true) RACPath = dlg.FileName;
        }
        public ICommand CreateTaskCMD
        {
            get
            {
                if (createtaskcmd == null) createtaskcmd = new RelayCommand(TaskCreateOrDelete, CanExecuteCreateTask);
                return createtaskcmd;
            }
        }
        /// <summary>
        /// Deletion is allowed whenever a task exists. Creation needs the executable to be present
        /// and no update in progress. Example: TaskExist false, FileForTaskExist true,
        /// TaskUpdateInProgress false gives true.
        /// </summary>
        private bool CanExecuteCreateTask(object param) { return (TaskUpdateInProgress ? false : FileForTaskExist) || TaskExist; }
        public bool TaskUpdateInProgress { get; set; } = false;
        private void TaskCreateOrDelete(object parameter)
        {
            TaskUpdateInProgress = true;
            if (TaskExist)
            {
                TaskUpdateInProgress = true;
                using (TaskService t = new TaskService())
                {                    
                    // With exceptionOnNotExists set, the call throws if no task of that name
                    // exists.
                    t.RootFolder.DeleteTask("DataClusterExtractor1C", exceptionOnNotExists: true);
                }
                TaskUpdateInProgress = false;
                TaskExist = false;
            }
            else
            {
                using (TaskService t = new TaskService())
                {
                    TaskDefinition task = t.NewTask();
                    task.RegistrationInfo.Description = "Сбор информации из кластера 1С";
                    TimeTrigger tt = new TimeTrigger();
                    // The repetition comes from AutostartEvery: a value of 5 repeats the action
                    // every 5 minutes.
                    tt.Repetition.Interval = TimeSpan.FromMinutes(AutostartEvery);
                    task.Triggers.Add(tt);
                    // Runs the executable from the current directory with that directory as the
                    // working folder, the same place CheckFileForTaskExist looks.
                    task.Actions.Add(new ExecAction(Directory.GetCurrentDirectory() + "\\" + FileName, null, Directory.GetCurrentDirectory()));
                    if (TaskRunifloggedoff)
                    {
                        try
                        {
                            // Password logon stores the credentials with the task. Any failure is
                            // reported in a message box and leaves TaskExist false.
                            t.RootFolder.RegisterTaskDefinition(@"DataClusterExtractor1C", task, TaskCreation.Create,
                            Login, Password, TaskLogonType.Password);
                        }
                        catch
                        {
                            MessageBox.Show("Ошибка овторизации. Проверьте Логин и Пароль.");
                            TaskUpdateInProgress = false;
                            return;
                        }

                    }
                    else
                        t.RootFolder.RegisterTaskDefinition(@"DataClusterExtractor1C", task);
                }
                // Reached only after registration succeeds, so the chip switches to deletion only
                // for a task that really exists.
                TaskExist = true;
            }
            TaskUpdateInProgress = false;
        }
        private void GetExistingTask()
        {
            using (TaskService t = new TaskService())
            {
                // The anchored pattern matches the exact task name, not names that merely contain
                // it.
                var DataClusterExtractor1C = t.RootFolder.GetTasks(new Regex("^DataClusterExtractor1C$")).FirstOrDefault();
                // Takes the first trigger that has a repetition: a 15-minute interval sets
                // AutostartEvery to 15.
                var repeatMinutes = DataClusterExtractor1C?.Definition.Triggers.Where(T => T.Repetition != null).FirstOrDefault()?.Repetition.Interval.TotalMinutes;
                if (repeatMinutes != null) AutostartEvery = Convert.ToInt32(repeatMinutes);
                TaskExist = DataClusterExtractor1C == null ? false : true;
                if (DataClusterExtractor1C != null)
                {
                    // Password logon type means the task was created to run without a logged-on
                    // user.
                    TaskRunifloggedoff = (DataClusterExtractor1C.Definition.Principal.LogonType == TaskLogonType.Password);
                    // Login and Password are filled only when empty, so the three-second loop does
                    // not overwrite what the user typed.
                    if (string.IsNullOrEmpty(Login)) Login = DataClusterExtractor1C.Definition.Principal.UserId;
                    if (string.IsNullOrEmpty(Password)) Password = "12345"; //Полностью скрывать пароль некрасиво, потому будет такое решение
                }
            }
        }
        private void CheckFileForTaskExist()
        {
            // A bare file name resolves against the current directory.
            FileForTaskExist = File.Exists(FileName);
            if (FileForTaskExist) TaskHelpText = "";
            else
            {
                // When the executable is missing but a task exists, the previous help text is
                // kept.
                if (!taskexist) TaskHelpText = "Файл " + FileName + " не найден";
            }

        }

        public void CheckProceed()
        {
            while (true)
            {
                try
                {
                    // Any exception in one pass is written to the console, and the loop goes on
                    // after the same three-second pause.
                    GetExistingTask();
                    CheckFileForTaskExist();

                    // The process name is matched without the .exe extension. Reading MainModule
                    // throws for a process that cannot be inspected, such as ras running as a
                    // service under another account; that counts as not found, so a manual RACPath
                    // is still checked. The processes are released once their module is read.
                    Process[] RasProcesses = Process.GetProcessesByName("ras");
                    ProcessModule? RasModule = null;
                    try { RasModule = RasProcesses.FirstOrDefault()?.MainModule; }
                    catch (Win32Exception) { }
                    finally { foreach (Process process in RasProcesses) process.Dispose(); }
                    if (RasModule != null)
                    {
                        RACVerison = RasModule.FileVersionInfo?.ProductVersion;
                        // Assumes rac.exe sits next to ras.exe: a ras path ending in bin\ras.exe
                        // becomes bin\rac.exe.
                        RACAutodiscoveryPath = RasModule.FileName?.Replace("ras.exe", "rac.exe");
                        RACAutodiscoverenable = true;
                    }
                    else
                    {
                        RACAutodiscoverenable = false;
                        RACVerison = null;
                        RACAutodiscoveryPath = null;
                    }

                    // rac runs only when some path is known, and a manual RACPath takes priority
                    // over the discovered one.
                    if (!string.IsNullOrEmpty(RACPath) || !string.IsNullOrEmpty(RACAutodiscoveryPath))
                    {
                        if (RASIPValidIP)
                        {
                            using Process cmd = new Process();
                            int port = RASPort == 0 ? 1545 : RASPort;
                            string ip = string.IsNullOrEmpty(RASIP) ? "127.0.0.1" : RASIP;
                            cmd.StartInfo.UseShellExecute = false;
                            cmd.StartInfo.CreateNoWindow = true;
                            cmd.StartInfo.RedirectStandardOutput = true;
                            cmd.StartInfo.FileName = string.IsNullOrEmpty(RACPath) ? RACAutodiscoveryPath : RACPath;
                            // ArgumentList passes each argument separately, so no quoting is
                            // needed.
                            cmd.StartInfo.ArgumentList.Add($"{ip}:{port}");
                            cmd.StartInfo.ArgumentList.Add("cluster");
                            cmd.StartInfo.ArgumentList.Add("list");
                            cmd.Start();
                            // ReadToEnd blocks until rac closes its output. Standard error is not
                            // redirected, so a failed connection yields empty output here.
                            string output = cmd.StandardOutput.ReadToEnd();
                            if (string.IsNullOrEmpty(output))
                            {
                                RASReady = false;
                                RASAutodiscoverText = "RAS на " + ip + " недоступен (Превышен интервал ожидания)";
                            }
                            else
                            {
                                RASDetected = true;
                                // Output that contains the Russian word for "version" is taken as
                                // a version mismatch; any other output counts as a compatible RAS.
                                if (output.Contains("версия"))
                                {
                                    RASReady = false;
                                    RASAutodiscoverText = "Обнаружен RAS на " + ip + " несовместимой версии с RAC";
                                }
                                else
                                {
                                    RASReady = true;
                                    RASAutodiscoverText = "Обнаружена совместимая версия RAS на " + ip;
                                }
                            }
                        }
                    }
                    else
                        RASAutodiscoverText = RASIPValidIP ? "RAS недоступен, укажите путь до RAC" : "Проверьте правильно ли указан IP";
                    System.Threading.Thread.Sleep(3000);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    System.Threading.Thread.Sleep(3000);
                }
            }
        }

        #region Input validation
        /// <summary>
        /// Returns an empty string for every column, so no field ever shows a validation error. The
        /// check is recorded only in RASIPValidIP.
        /// </summary>
        public string this[string columnName] => ValidateFields(columnName); //Считаем ошибку на конкретном поле

        public string Error
        {
            get { return error; }
            set { error = value; OnPropertyChanged(); }
        }
        public bool ValidateIPv4(string ipString)
        {
            if (String.IsNullOrWhiteSpace(ipString))
            {
                return false;
            }
            string[] splitValues = ipString.Split('.');
            if (splitValues.Length != 4)
            {
                return false;
            }
            return splitValues.All(r => byte.TryParse(r, out _));
        }

        private string ValidateFields(string columnName)
        {
            string result = string.Empty;
            Error = "";
            if (columnName == "RASIP")
            {
                if (!string.IsNullOrEmpty(RASIP))
                {
                    if (ValidateIPv4(RASIP))
                    {
                        RASIPValidIP = true;
                        return result;
                    }
                    else RASIPValidIP = false;
                }
                else RASIPValidIP = true;
            }
            return result;


        }
        #endregion 


    }
}
