using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

namespace NCStartScreen
{
   /// <summary>
   /// Converts bin files to apng with convert_apng.exe from the application folder, one file at a
   /// time in queue order. Completed fires only for successful conversions.
   /// </summary>
   public class ApngCreator
  {
        public class CompletedEventArgs : EventArgs
        {
            public string BinPath;
            public string ApngPath;

            public CompletedEventArgs(string binPath, string apngPath)
            {
                BinPath = binPath;
                ApngPath = apngPath;
            }
        }

        public delegate void CompletedEventHandler(object sender, CompletedEventArgs e);
        public event CompletedEventHandler Completed;

        public ApngCreator () {
            m_ExePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "convert_apng.exe");
            m_pathQueue = new Queue<string>();
            m_CreatorTask = new BackgroundWorker();
            m_CreatorTask.DoWork += new DoWorkEventHandler(CreatorTask_DoWork);
            m_CreatorTask.RunWorkerCompleted += new RunWorkerCompletedEventHandler(CreatorTask_RunWorkerCompleted);
        }

        BackgroundWorker m_CreatorTask;
        ProcessStartInfo m_psi;
        Process m_proc;

        string m_ExePath;
        Queue<string> m_pathQueue;

        /// <summary>
        /// The head of the queue is the file just converted. Success and failure both dequeue it
        /// before runCreation starts the next one.
        /// </summary>
        void CreatorTask_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (m_proc == null)
            {
                OnProcessFail();
            }
            else if (m_proc.HasExited)
            {
                if (m_proc.ExitCode == 0)
                {
                    OnProcessSuccessful();
                }
                else
                {
                    OnProcessFail();
                }
            }

            runCreation();
        }

        void CreatorTask_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                m_proc = Process.Start(m_psi);
                if (m_proc != null)
                {
                    while (!m_proc.HasExited)
                    {
                    }
                }
                else
                {/// оказывается, до нас тут уже есть такой как я, и он (процесс) тоже запущен
                    m_proc = null;
                }
            }
            catch
            {
                m_proc = null;
            }
        }

        /// <summary>
        /// запустить создание
        /// </summary>
        /// <param name="binPath">Путь к bin-файлу с которого требуется создать apng</param>
        /// <returns>возвращает путь к файлу apng; если файл ещё не создан, кладёт bin-файл в очередь и возвращает пустую строку, если создание запустить не удалось</returns>
        public string Create(string binPath) {
            string pngPath;
            if (!CheckApngIsCreated(binPath, out pngPath)) {

                // Prevents the same bin from being queued twice while it waits.
                if (!m_pathQueue.Contains(binPath))
                    m_pathQueue.Enqueue(binPath);

                // Returns false when the queue empties after skipping missing bins, or when
                // convert_apng.exe is missing. A busy worker still counts as started, since the
                // file waits in the queue.
                if (!runCreation()) {
                    pngPath = "";
                }
            }

            return pngPath;
        }


        /// <summary>
        /// The apng counts as current when it is strictly newer than the bin, or when the bin no
        /// longer exists. Equal timestamps count as stale.
        /// </summary>
        public bool CheckApngIsCreated(string binPath, out string apngPath) {
 /// binpath - имя бин файла, по нему создаём имя файла apng
            apngPath = GetApngFilePathByBinPath(binPath);
            bool isCreated = false;
            if (File.Exists(apngPath)) {

                if (File.Exists(binPath))
                {
                    if (File.GetLastWriteTime(binPath) < File.GetLastWriteTime(apngPath))
                    {
                        isCreated = true;
                    }
                }
                else {
                    isCreated = true;
                }
            }


            return isCreated;
        }

            /// <summary>
    /// функция получения файла apng по пути к bin-файлу: расширение в названии файла заменяется на apng и возвращается новое имя файла
    /// </summary>
    /// <param name="binPath"> строка путь к bin файлу </param>
      
    /// returns файл apng
        public string GetApngFilePathByBinPath(string binPath) {
            // Only the last extension is replaced: "b.data.bin" becomes "b.data.apng", and a name
            // without one gets ".apng" added.
            return Path.ChangeExtension(binPath, "apng");
        }

        /// <summary>
        /// Always works on the queue head. Each missing bin is dropped through one level of
        /// recursion.
        /// </summary>
        private bool runCreation() {
            bool res = false;

            int count = m_pathQueue.Count;
            if (count > 0)
            {
                string binPath = m_pathQueue.Peek();
                if (!File.Exists(binPath))
                {
                    m_pathQueue.Dequeue();
                    res = runCreation();
                }
                else if (File.Exists(m_ExePath))
                {
                    // если еще не запущен наш BackgroundWorker
                    if (!m_CreatorTask.IsBusy)
                    {
                        // если процесс не запускался или уже завершился
                        if (m_proc == null || m_proc.HasExited)
                        {
                            // заменяю расширение 
                            string apngPath = GetApngFilePathByBinPath(binPath);
                            // удаление apng если такой файл уже существует, то файл удаляется. делаем тотальное перезаполнение файла
                            try
                            {
                                // Removing the old apng keeps CheckApngIsCreated from reporting a
                                // stale file while conversion runs or after it fails. Delete
                                // errors, such as a locked file, are ignored and conversion still
                                // starts.
                                File.Delete(apngPath);
                            }
                            catch
                            { }
                            // StartInfo создаётся один раз, при первом вызове
                            if (m_psi == null)
                            {
                                m_psi = new ProcessStartInfo();
                                m_psi.CreateNoWindow = true;
                                m_psi.WindowStyle = ProcessWindowStyle.Hidden;
                            }
                            m_psi.FileName = m_ExePath;
                            // The output path comes first and the input second. Quotes keep paths
                            // with spaces as single arguments, e.g. ` "C:\x\a.apng" "C:\x\a.bin"`.
                            m_psi.Arguments = String.Format(" \"{0}\" \"{1}\"",
                                                                apngPath, binPath);

                            // DoWork never reads this argument. The file in progress is identified
                            // by the queue head in RunWorkerCompleted.
                            m_CreatorTask.RunWorkerAsync(binPath);
                        }
                    }

                    /// процесс конверсии запущен
                    res = true;

                }

            }


            return res;
        }

        /// <summary>
        /// Dequeues before raising Completed, so a handler that calls Create sees the queue without
        /// the finished file.
        /// </summary>
        void OnProcessSuccessful()
        {
            int count = m_pathQueue.Count;
            if (count > 0)
            {
                string binPath = m_pathQueue.Dequeue();
                string apngPath = GetApngFilePathByBinPath(binPath);

                if (Completed != null)
                {
                    CompletedEventArgs comArgs = new CompletedEventArgs(binPath, apngPath);
                    Completed(this, comArgs);
                }

            }
        }

        void OnProcessFail()
        {
            int count = m_pathQueue.Count;
            if (count > 0)
            {
                m_pathQueue.Dequeue();
            }
        }


    }
}
