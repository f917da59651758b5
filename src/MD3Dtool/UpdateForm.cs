/*
 * Shows and applies an update list. On load, it reads a list file from the Update folder under the
 * startup path and lists each entry whose local file or folder differs from what the entry asks
 * for. It then hands the checked entries to a background worker, which downloads, creates, deletes
 * or runs each one in turn. For each entry, the worker reports back to the UI thread, which adds a
 * status column and an ok or error icon to that entry's row. Each entry is a string array shared
 * by the row's Tag, the worker argument and the progress report. Closing the form records the last
 * successful update time if no row shows the error icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MD3Dtool;

using System.Threading;
using System.IO;
using System.Diagnostics;
using Interop.Office.Core;
using System.Resources;
using MDClient;

namespace MD3Dtool
{
    /// <summary>
    /// Runs the whole update check and apply cycle by itself as soon as it loads; the caller only
    /// supplies the transport and the auto-close choice.
    /// </summary>
    internal class UpdateForm : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ListView listCanUpdate;
        private System.Windows.Forms.ColumnHeader column1;
        private System.Windows.Forms.ColumnHeader column2;
        private System.Windows.Forms.ColumnHeader column3;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button btnStopUpdate;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.ColumnHeader column4;
        private System.Windows.Forms.ColumnHeader column5;
        private System.Windows.Forms.ColumnHeader column6;
        /// <summary>
        /// Transport used only by the worker thread, to download File and AddFilesTo entries.
        /// </summary>
        private MDClient.Transport tsp;
        /// <summary>
        /// When true, the form closes itself when the worker completes or is stopped, and worker
        /// errors go to a log file instead of a message box.
        /// </summary>
        private bool bAutoClose;

        public UpdateForm(MDClient.Transport tsp, bool bAutoClose)
        {
            InitializeComponent();
            this.tsp = tsp;
            this.bAutoClose = bAutoClose;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Image list index 0 is the ok icon and index 1 the error icon; ProgressChanged sets these
        /// and FormClosing checks for index 1. The six columns match the row's text plus five
        /// subitems: four are added when the list is built, and the status is added later by
        /// ProgressChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateForm));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.listCanUpdate = new System.Windows.Forms.ListView();
            this.column1 = new System.Windows.Forms.ColumnHeader();
            this.column2 = new System.Windows.Forms.ColumnHeader();
            this.column3 = new System.Windows.Forms.ColumnHeader();
            this.column4 = new System.Windows.Forms.ColumnHeader();
            this.column5 = new System.Windows.Forms.ColumnHeader();
            this.column6 = new System.Windows.Forms.ColumnHeader();
            this.btnStopUpdate = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "ok.ico");
            this.imageList1.Images.SetKeyName(1, "error.ico");
            // 
            // listCanUpdate
            // 
            this.listCanUpdate.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.listCanUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listCanUpdate.CheckBoxes = true;
            this.listCanUpdate.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.column1,
            this.column2,
            this.column3,
            this.column4,
            this.column5,
            this.column6});
            this.listCanUpdate.Location = new System.Drawing.Point(0, 0);
            this.listCanUpdate.Name = "listCanUpdate";
            this.listCanUpdate.Size = new System.Drawing.Size(647, 166);
            this.listCanUpdate.SmallImageList = this.imageList1;
            this.listCanUpdate.TabIndex = 14;
            this.listCanUpdate.UseCompatibleStateImageBehavior = false;
            this.listCanUpdate.View = System.Windows.Forms.View.Details;
            // 
            // column1
            // 
            this.column1.Text = "文件";
            this.column1.Width = 216;
            // 
            // column2
            // 
            this.column2.Text = "操作";
            this.column2.Width = 94;
            // 
            // column3
            // 
            this.column3.Text = "说明";
            this.column3.Width = 105;
            // 
            // column4
            // 
            this.column4.Text = "日期";
            this.column4.Width = 68;
            // 
            // column5
            // 
            this.column5.Text = "大小";
            this.column5.Width = 63;
            // 
            // column6
            // 
            this.column6.Text = "状态";
            this.column6.Width = 63;
            // 
            // btnStopUpdate
            // 
            this.btnStopUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStopUpdate.Location = new System.Drawing.Point(572, 166);
            this.btnStopUpdate.Name = "btnStopUpdate";
            this.btnStopUpdate.Size = new System.Drawing.Size(75, 20);
            this.btnStopUpdate.TabIndex = 2;
            this.btnStopUpdate.Text = "停止更新";
            this.btnStopUpdate.UseVisualStyleBackColor = true;
            this.btnStopUpdate.Click += new System.EventHandler(this.btnStopUpdate_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(0, 166);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(573, 20);
            this.progressBar1.TabIndex = 0;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            // 
            // UpdateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(647, 186);
            this.Controls.Add(this.listCanUpdate);
            this.Controls.Add(this.btnStopUpdate);
            this.Controls.Add(this.progressBar1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "UpdateForm";
            this.Text = "检查更新";
            this.Load += new System.EventHandler(this.UpdateForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UpdateForm_FormClosing);
            this.ResumeLayout(false);
        }

        #region 访问网络服务器IP
        /// <summary>
        /// Reads the configured server address, falling back to a built-in host name when the
        /// stored value is empty.
        /// </summary>
        internal static string fntWeb_ServerIP
        {
            get
            {
                Interop.Office.Core.cfgInfo ci = new Interop.Office.Core.cfgInfo();
                string str = ci.getValue("WEB_SERVERIP");
                if (str == "")
                {
                    str = "update.example";
                }

                return str;
            }
            set
            {
                // The setter stores a value only if it splits into exactly four dot-separated
                // parts, such as "a.b.c.d"; any other value is ignored without an error.
                string[] sArray = value.Split('.');
                if (sArray.Length == 4)
                {
                    Interop.Office.Core.cfgInfo ci = new Interop.Office.Core.cfgInfo();
                    ci.setValue("WEB_SERVERIP", value);
                }
            }
        }
        #endregion

        #region 网络服务器口
        internal static int fntWeb_ServerPort
        {
            get
            {
                Interop.Office.Core.cfgInfo ci = new Interop.Office.Core.cfgInfo();
                // Kept as the port when the stored value cannot be converted to an integer.
                int Return = 3548;
                try
                {
                    Return = Convert.ToInt32(ci.getValue("WEB_SERVERPORT"));
                }
                catch { }
                return Return;
            }
            set
            {
                Interop.Office.Core.cfgInfo ci = new Interop.Office.Core.cfgInfo();
                ci.setValue("WEB_SERVERPORT", value.ToString());
            }
        }
        #endregion

        #region 最后一次更新完成的时间
        internal static DateTime fntWeb_LastUpdateOKTime
        {
            get
            {
                Interop.Office.Core.cfgInfo ci = new Interop.Office.Core.cfgInfo();
                // Kept as a fallback time when the stored value fails to parse. The setter writes
                // the value with the current culture's ToString, and this getter parses it with
                // the same culture.
                DateTime Return = new DateTime(2010, 1, 1);
                try
                {
                    Return = Convert.ToDateTime(ci.getValue("WEB_LastUpdateOKTime"));

                }
                catch { }
                return Return;

            }
            set
            {

                Interop.Office.Core.cfgInfo ci = new Interop.Office.Core.cfgInfo();
                ci.setValue("WEB_LastUpdateOKTime", value.ToString());
            }
        }
        #endregion

        #region 启动更新
        /// <summary>
        /// Builds the list and then starts the update at once, so opening the form is enough to
        /// apply updates.
        /// </summary>
        private void UpdateForm_Load(object sender, EventArgs e)
        {
            this.Left = 0;
            this.Top = 0;
            this.btnReCheckUpdate_Click(null, null);
            btnStart_Click(null, null);

        }
        #endregion

        #region 重新检查可更新的文件
        private void btnReCheckUpdate_Click(object sender, EventArgs e)
        {
            Interop.Office.Core.PublicMethod pm = new Interop.Office.Core.PublicMethod();
            string LocalFile;
            string m_Dir_UpdateFile;
            string strList;
            string[] tmpList;

            //读出升级列表
            strList = pm.ReadTextFile(Interop.Office.Core.AllData.StartUpPath + @"/Update/UpdateList.tmp");
            // Each line of the list file is one entry; carriage returns are removed so files with
            // Windows line endings split cleanly on '\n'.
            tmpList = strList.Replace("\r", "").Split('\n');
            if (strList.StartsWith("Error:"))
            {
                return;
            }

            m_Dir_UpdateFile = Interop.Office.Core.AllData.StartUpPath;

            string[] sArray;
            string strType;
            string strOperation;
            bool flag;
            //初始化升级列表
            listCanUpdate.Items.Clear();
            foreach (string item in tmpList)
            {
                // Fields are separated by '♂': type, a slot later overwritten with the row index,
                // the relative path, a date and time, the size, and an optional description. Lines
                // with fewer than five fields are skipped.
                sArray = item.Split('♂');
                if (sArray.Length < 5) continue;

                strType = sArray[0];
                strOperation = sArray[0];
                LocalFile = m_Dir_UpdateFile + "/" + sArray[2];
                flag = false;

                //检查更新出的文件
                if (strType == "File")
                {
                    strOperation = "更新文件";
                    if (!System.IO.File.Exists(LocalFile))
                    {
                        flag = true;
                    }
                    else
                    {
                        FileInfo objFileInfo = new FileInfo(LocalFile);
                        // A file is listed only when its local copy is older than the time given
                        // in the entry. After a download, DoWork sets the file time back to that
                        // value, so the next check finds them equal and leaves the file out.
                        if (objFileInfo.LastWriteTime < Convert.ToDateTime(sArray[3])) flag = true;
                    }
                }
                //检查更新出的目录
                else if (strType == "Dir")
                {
                    strOperation = "创建目录";
                    if (!System.IO.Directory.Exists(LocalFile)) flag = true;
                }
                else if (strType == "DelFile")
                {
                    strOperation = "删除文件";
                    if (System.IO.File.Exists(LocalFile)) flag = true;
                }
                else if (strType == "DelDir")
                {
                    strOperation = "删除目录";
                    if (System.IO.Directory.Exists(LocalFile)) flag = true;
                }
                else if (strType == "AddFilesTo")
                {
                    strOperation = "新增文件";
                    if (!System.IO.File.Exists(LocalFile)) flag = true;
                }
                //检查启动文件
                else if (strType == "Run")
                {
                    strOperation = "运行程序";
                    if (System.IO.File.Exists(LocalFile)) flag = true;
                }
                else
                {
                    // Unrecognised types are still listed, so they stay visible, but they get no
                    // Tag and no checkmark.
                    strOperation = "未知的类型";
                    flag = true;
                }

                // Entries whose local state already matches, such as an existing directory for
                // Dir, are left out of the list.
                if (flag == false) continue;

                //向上升级列表添加内容
                System.Windows.Forms.ListViewItem li = new System.Windows.Forms.ListViewItem(sArray[2]);

                // The subitems fill the operation, description, date and size columns in that
                // order; the sixth, status column is added by ProgressChanged.
                ListViewItem.ListViewSubItem lvi1 = new ListViewItem.ListViewSubItem(li, strOperation);
                ListViewItem.ListViewSubItem lvi2 = new ListViewItem.ListViewSubItem(li, sArray.Length > 5 ? sArray[5] : "");
                ListViewItem.ListViewSubItem lvi3 = new ListViewItem.ListViewSubItem(li, sArray[3]);
                ListViewItem.ListViewSubItem lvi4 = new ListViewItem.ListViewSubItem(li, sArray[4]);
                li.SubItems.AddRange(new ListViewItem.ListViewSubItem[] { lvi1, lvi2, lvi3, lvi4 });

                listCanUpdate.Items.Add(li);
                if (strOperation != "未知的类型")
                {
                    // The array stores its own row index in field 1 so ProgressChanged can find
                    // the row again. The same array object becomes the Tag and later the worker's
                    // argument.
                    sArray[1] = li.Index.ToString();
                    li.Tag = sArray;
                    li.Checked = true;
                }
            }

            // With nothing to update, a placeholder row is shown; it has no Tag, so btnStart_Click
            // skips it.
            if (listCanUpdate.Items.Count == 0)
            {
                System.Windows.Forms.ListViewItem liEmpty = new System.Windows.Forms.ListViewItem("没有可更新的文件");
                liEmpty.Checked = true;
                listCanUpdate.Items.Add(liEmpty);
            }

        }
        #endregion


        #region 开始检查更新
        private void btnStart_Click(object sender, EventArgs e)
        {
            if (listCanUpdate.Items.Count < 1)
            {
                return;
            }
            ArrayList Param = new ArrayList();
            //检查checkbox 进行升级
            bool isOneChecked = false;
            // Collects the Tag arrays of checked, tagged rows in list order, so worker index i
            // matches the i-th collected entry.
            foreach (System.Windows.Forms.ListViewItem li in listCanUpdate.Items)
            {
                if (li.Checked == true)
                {
                    if (li.Tag == null) continue;
                    // Compares the row text, which holds the entry's path, against these fixed
                    // values. Only the "aspx" match also ends every running process with the name
                    // given below.
                    if (li.Text == "DelFile" || li.Text == "del" || li.Text.ToLower() == "aspx")
                    {
                        isOneChecked = true;
                        if (li.Text.ToLower() == "aspx")
                        {
                            //直接杀进程
                            try
                            {
                                System.Diagnostics.Process[] ps
                                  = System.Diagnostics.Process.GetProcessesByName("Interactive.Office.OfficeMenu");

                                foreach (System.Diagnostics.Process p in ps)
                                {
                                    p.Kill();
                                }
                            }
                            catch { }




                        }
                    }
                    Param.Add(li.Tag);
                }
            }
            // Sleeping here blocks the UI thread for four seconds after the message box is closed.
            if (isOneChecked == true)
            {
                MessageBox.Show("请注意原先打开的文件如果断开宰牲的话将自动退出，\r\n该操作已经备份停止的原文件。");
                //等待
                Thread.Sleep(4000);
            }


            progressBar1.Value = 0;
            // The worker reports the zero-based entry index as its progress value, so with three
            // entries the bar shows 0, 1 and 2 against a maximum of 3.
            progressBar1.Maximum = Param.Count;
            progressBar1.Minimum = 0;
            progressBar1.Step = 1;
            // RunWorkerAsync throws InvalidOperationException if the worker is still busy, so this
            // must not start a second run over a running one. With an empty Param, the worker runs
            // zero iterations and completes at once.
            this.backgroundWorker1.RunWorkerAsync(Param);
        }
        #endregion

        #region 检查更新

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            string m_Dir_UpdateFile = Interop.Office.Core.AllData.StartUpPath;
            ArrayList arr = (ArrayList)e.Argument;

            #region 开始更新循环
            // Cancellation is checked only between entries, so a download that has already started
            // runs to the end.
            for (int i = 0; i < arr.Count; i++)
            {
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }

                string[] sArray = (string[])arr[i];
                try
                {
                    // The entry's time is read before field 3 is overwritten with the status text,
                    // which is shared with the row's Tag.
                    string strFileTime = sArray.Length > 3 ? sArray[3] : "";
                    string strType = sArray[0];
                    sArray[3] = "下载完成";
                    string LocalFile = m_Dir_UpdateFile + "/" + sArray[2];

                    #region 检查更新出的文件

                    //检查更新出的文件
                    if (strType == "File" || strType == "AddFilesTo")
                    {
                        #region 下载文件
                        // A non-empty return string means the download failed; throwing sends it
                        // to the catch below, which records it as this entry's failure.
                        string DownResult = tsp.TCPDownFile(sArray[2], LocalFile);
                        //下载失败
                        if (DownResult.Length > 0)
                        {
                            throw new Exception("下载失败" + DownResult);
                        }

                        FileInfo objFileInfo = new FileInfo(LocalFile);
                        if (objFileInfo.Exists)
                        {
                            DateTime DownWriteTime = Convert.ToDateTime(strFileTime);
                            // Only a newer local time is reset to the entry's time, so that
                            // btnReCheckUpdate_Click's older-than test stops listing the file.
                            if (objFileInfo.LastWriteTime > DownWriteTime)
                            {
                                System.IO.File.SetLastWriteTime(LocalFile, DownWriteTime);
                            }
                        }
                        #endregion
                    }
                    #endregion

                    #region 检查更新出的目录

                    //检查更新出的目录
                    else if (strType == "Dir")
                    {
                        //如果不存在目录自动创建
                        if (!System.IO.Directory.Exists(LocalFile))
                        {
                            System.IO.Directory.CreateDirectory(LocalFile);
                        }
                    }
                    #endregion

                    #region 移除不需要文件

                    else if (strType == "DelFile")
                    {
                        if (System.IO.File.Exists(LocalFile))
                        {
                            System.IO.File.Delete(LocalFile);
                        }
                    }
                    #endregion

                    #region 删除目录
                    else if (strType == "DelDir")
                    {
                        if (System.IO.Directory.Exists(LocalFile))
                        {
                            // Deletes the directory together with all its contents.
                            System.IO.Directory.Delete(LocalFile, true);
                        }
                    }
                    #endregion

                    #region 检查启动文件
                    else if (strType == "Run")
                    {
                        if (System.IO.File.Exists(LocalFile))
                        {
                            //启动更新文件
                            System.Diagnostics.Process.Start(LocalFile);
                        }
                    }
                    #endregion

                    else
                    {
                        // Unknown types have no Tag and never reach the worker through
                        // btnStart_Click, but any that do are marked as failed here.
                        throw new Exception("未知的更新类型");
                    }

                }
                catch (System.Exception ex)
                {
                    // Catching per entry means one failure does not stop the rest, and such
                    // failures never show up as e.Error in RunWorkerCompleted. The "失败" prefix is
                    // what ProgressChanged tests for.
                    sArray[3] = "失败：" + ex.Message;
                }

                #region 更新listview让用户显示运行状态
                // Passes the shared array so the UI thread can read the row index from field 1 and
                // the status from field 3.
                worker.ReportProgress(i, sArray);
                #endregion
            }
            #endregion

            e.Result = null;

        }
        #endregion



        #region 显示更新状态

        /// <summary>
        /// Runs on the UI thread for each processed entry, adding the status subitem and setting
        /// the ok or error icon.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar1.Value = e.ProgressPercentage;
            string[] sArray = (string[])e.UserState;
            // Field 1 was set to the row index in btnReCheckUpdate_Click, so the row is found
            // without searching.
            System.Windows.Forms.ListViewItem li =
                listCanUpdate.Items[Convert.ToInt16(sArray[1])];

            System.Windows.Forms.ListViewItem.ListViewSubItem lvi;

            lvi = new System.Windows.Forms.ListViewItem.ListViewSubItem(li, sArray[3]);
            li.SubItems.Add(lvi);

            if (sArray[3].StartsWith("失败") == true)
            {
                li.ImageIndex = 1;
            }
            else
            {
                li.ImageIndex = 0;
            }

            // When the list's last row has been reported, no entries remain after it, so the
            // cancel request skips nothing.
            if (li.Index == listCanUpdate.Items.Count - 1)
            {
                if (backgroundWorker1.IsBusy == true)
                {
                    backgroundWorker1.CancelAsync();
                }
            }
        }
        #endregion



        #region   完成
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == false)
            {
                object objResult = e.Result;
            }

            // e.Error is set only by exceptions outside DoWork's per-entry try block.
            if (e.Error != null)
            {
                if (bAutoClose)
                {
                    try
                    {
                        string text = DateTime.Now.ToString() + System.Environment.NewLine;
                        text += "更新失败：" + e.Error.Message;
                        text += System.Environment.NewLine;
                        text += System.Environment.NewLine;

                        Interop.Office.Core.PublicMethod pm = new Interop.Office.Core.PublicMethod();

                        // The log folder and file are created on first use, and later failures are
                        // appended with a timestamp header.
                        if (Directory.Exists(Interop.Office.Core.AllData.StartUpPath + @"/$Runlog") == false)
                        {
                            Directory.CreateDirectory(Interop.Office.Core.AllData.StartUpPath + @"/$Runlog");
                        }
                        string FilePath = Interop.Office.Core.AllData.StartUpPath + @"/$Runlog/update.log";
                        if (System.IO.File.Exists(FilePath) == false)
                        {
                            pm.WriteTextFileCreate(FilePath, text);
                        }
                        else
                        {
                            pm.WriteTextFileAppend(FilePath, text);
                        }
                    }
                    catch { }

                }
                else
                {
                    MessageBox.Show("更新失败：" + e.Error.Message);
                }
            }

            // In auto-close mode the form closes on every completion, whether or not there was an
            // error.
            if (bAutoClose)
            {
                this.Close();
            }
        }
        #endregion

        #region 停止更新
        private void btnStopUpdate_Click(object sender, EventArgs e)
        {
            // Only requests cancellation. The worker stops before its next entry, and
            // RunWorkerCompleted still runs afterwards.
            backgroundWorker1.CancelAsync();
            if (bAutoClose)
            {
                Close();
            }

        }
        #endregion


        #region 关闭窗口
        /// <summary>
        /// Closing does not wait for the worker; it only asks it to stop.
        /// </summary>
        private void UpdateForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (backgroundWorker1.IsBusy == true)
            {

                backgroundWorker1.CancelAsync();
            }

            // Only the error icon counts as failure. Rows that have no status yet, including the
            // placeholder row, do not block recording the success time.
            bool flag = true;
            foreach (System.Windows.Forms.ListViewItem li in listCanUpdate.Items)
            {
                if (li.ImageIndex == 1)
                {
                    flag = false;
                    break;
                }
            }
            if (flag == true)
            {
                fntWeb_LastUpdateOKTime = DateTime.Now;
            }

        }
        #endregion





    }


}
