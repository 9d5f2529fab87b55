/*
 * A Windows Forms dialog lets a user choose how a message crawl should reach Redemption mail data
 * and on which thread, then shows status, progress and timing while a subscriber of its events
 * does the work. A Start click disables Start, records the start time and raises StartClicked. A
 * handler can then read CrawlerThreadingType and Operation, and report back through SetStatus,
 * SetProgress and ResetUi, which queue their changes with BeginInvoke. Operation returns a nested
 * object whose Execute reads a message's subject and sender, then optionally its body and
 * attachments. Execute wraps these steps in UiUtilities.Invoke once for the whole batch, once per
 * step, or not at all. The _startTime field links SetStartedUi, which sets it, to SetProgress,
 * which measures elapsed time from it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

using Redemption;

namespace Priberex.Merced.Outlook.Ui.Dialogs {
    public class UiResponsivenessTestingDialog : Form {
        public UiResponsivenessTestingDialog() {
            // InitializeComponent must run first, because every getter and handler reads the
            // controls it creates.
            InitializeComponent();
        }

        /// <summary>
        /// Builds a new operation from the current radio buttons on every get. A group with no Read
        /// or Save choice checked falls back to NoAccess, and with no invoke choice to NoInvoke.
        /// </summary>
        public IUiRespTestMessageOperation Operation {
            get {
                var bodyBehavior = UiRespTestOperation.PropertyBehavior.NoAccess;
                if (rbMsgBodyRead.Checked) {
                    bodyBehavior = UiRespTestOperation.PropertyBehavior.Read;
                }
                else if (rbMsgBodySave.Checked) {
                    bodyBehavior = UiRespTestOperation.PropertyBehavior.SaveToFile;
                }

                var attachmentBehavior = UiRespTestOperation.PropertyBehavior.NoAccess;
                if (rbAttachAccessRead.Checked) {
                    attachmentBehavior = UiRespTestOperation.PropertyBehavior.Read;
                }
                else if (rbAttachAccessSave.Checked) {
                    attachmentBehavior = UiRespTestOperation.PropertyBehavior.SaveToFile;
                }

                var invokeBehavior = UiRespTestOperation.InvokeBehavior.NoInvoke;
                if (rbInvokePerProperty.Checked) {
                    invokeBehavior = UiRespTestOperation.InvokeBehavior.InvokePerProperty;
                }
                else if (rbInvokeBatch.Checked) {
                    invokeBehavior = UiRespTestOperation.InvokeBehavior.SingleInvokeForBatch;
                }

                return new UiRespTestOperation(bodyBehavior, attachmentBehavior, invokeBehavior);
            }
        }

        /// <summary>
        /// BeginInvoke queues the update and returns at once, so a crawl thread is not blocked. The
        /// form's handle must already exist when this is called.
        /// </summary>
        public void SetStatus(string msg) {
            Action action = () => {
                                // The form may be closed before the queued action runs.
                                if (IsDisposed == false) {
                                    lblStatus.Text = msg;
                                }
                            };
            BeginInvoke(action);
        }

        /// <summary>
        /// Like SetStatus, this queues its work with BeginInvoke and returns at once. For example,
        /// SetProgress(30, 120) fills a quarter of the bar. current must lie between 0 and max, or
        /// the ProgressBar throws when the queued action runs on the UI thread.
        /// </summary>
        public void SetProgress(int current, int max) {
            Action action = () => {
                                // Maximum is set before Value because ProgressBar rejects a Value
                                // above its current Maximum.
                                progress.Maximum = max;
                                progress.Value = current;
                                // This is the wall-clock time since Start, e.g.
                                // "00:01:05.1234567".
                                lblElapsedTime.Text = (DateTime.Now - _startTime).ToString();
                            };
            BeginInvoke(action);
        }

        /// <summary>
        /// StartClicked is raised only from bnStart_Click, after SetStartedUi. ExitClicked is
        /// raised by the Exit button, and the dialog does not close itself on that click.
        /// </summary>
        public event Action<UiResponsivenessTestingDialog> StartClicked;
        public event Action<UiResponsivenessTestingDialog> ExitClicked;

        /// <summary>
        /// The crawler group is read again on each get. UiThread is the result unless one of the
        /// other two buttons is checked.
        /// </summary>
        public ThreadingMode CrawlerThreadingType {
            get {
                var threadingMode = ThreadingMode.UiThread;
                if (rbCrawlerNewThread.Checked) {
                    threadingMode = ThreadingMode.NewThread;
                }
                else if (rbCrawlerTheadPool.Checked) {
                    threadingMode = ThreadingMode.ThreadPool;
                }
                return threadingMode;
            }
        }

        private void bnStart_Click(object sender, EventArgs e) {
            // With no subscriber a click does nothing, and Start stays enabled.
            if (StartClicked != null) {
                // The UI is set up before raising the event, so the start time comes before the
                // work starts.
                SetStartedUi();
                StartClicked(this);
            }
        }

        private void SetStartedUi() {
            bnStart.Enabled = false;
            // _startTime is written here and read by the queued SetProgress action. Both run on
            // the UI thread.
            _startTime = DateTime.Now;
            // The text format depends on the current culture.
            lblStartTime.Text = _startTime.ToShortTimeString();
            // The previous run's elapsed time must be copied before it is reset to zero.
            lblLastElapsedTime.Text = lblElapsedTime.Text;
            lblElapsedTime.Text = TimeSpan.Zero.ToString();
        }

        /// <summary>
        /// Re-enables Start without clearing the elapsed time, so that value becomes "Last Elapsed"
        /// on the next start.
        /// </summary>
        public void ResetUi() {
            Action action = () => {
                                bnStart.Enabled = true;
                                lblStatus.Text = "Ready.";
                                // Maximum is left as the last SetProgress set it. Only Value goes
                                // back to the empty bar.
                                progress.Value = 0;
                            };
            BeginInvoke(action);
        }

        /// <summary>
        /// With no subscriber, Exit does nothing.
        /// </summary>
        private void bnExit_Click(object sender, EventArgs e) {
            if (ExitClicked != null) {
                ExitClicked(this);
            }
        }

        /// <summary>
        /// The null check guards components, which InitializeComponent never assigns. The child
        /// controls in Controls are released by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Holds the body, attachment and invoke choices as they stood when the Operation getter
        /// ran. Later radio button changes do not affect an instance that already exists.
        /// </summary>
        private class UiRespTestOperation : IUiRespTestMessageOperation {
            /// <summary>
            /// The value stored in _invokeBehavior picks which InvokeIfNecessary condition in
            /// Execute matches, if any.
            /// </summary>
            public enum InvokeBehavior {
                NoInvoke,
                SingleInvokeForBatch,
                InvokePerProperty,
            }

            /// <summary>
            /// Body and attachments each get their own value of this enum, so they can differ. For
            /// example, the body can be read while attachments are saved.
            /// </summary>
            public enum PropertyBehavior {
                NoAccess,
                Read,
                SaveToFile,
            }

            /// <summary>
            /// The three fields are set once in the constructor, so one instance behaves the same
            /// for every message it runs.
            /// </summary>
            private readonly InvokeBehavior _invokeBehavior;
            private readonly PropertyBehavior _bodyBehavior;
            private readonly PropertyBehavior _attachmentBehavior;

            public UiRespTestOperation(PropertyBehavior bodyBehavior, PropertyBehavior attachmentBehavior,
                                       InvokeBehavior invokeBehavior) {
                _bodyBehavior = bodyBehavior;
                _attachmentBehavior = attachmentBehavior;
                _invokeBehavior = invokeBehavior;
            }

            /// <summary>
            /// Runs one message through the chosen steps. With SingleInvokeForBatch only the outer
            /// call marshals via UiUtilities.Invoke, with InvokePerProperty only the inner ones,
            /// and with NoInvoke everything runs on the calling thread, because _invokeBehavior
            /// matches at most one condition.
            /// </summary>
            public void Execute(RDOMail msg, string tempFileNamePrefix) {
                // The lambdas below capture these locals. The values assigned inside them are the
                // ones the body step reads later.
                string subject = null;
                RDOAddressEntry sender = null;

                // As a worked count, InvokePerProperty makes four UiUtilities.Invoke calls per
                // message, SingleInvokeForBatch makes one, and NoInvoke makes none.
                InvokeIfNecessary(InvokeBehavior.SingleInvokeForBatch, () => {
                                                                           InvokeIfNecessary(InvokeBehavior.InvokePerProperty, () => { subject = ReadSubject(msg); });
                                                                           InvokeIfNecessary(InvokeBehavior.InvokePerProperty, () => { sender = ReadSender(msg); });
                                                                           // The body step uses subject and sender from the two
                                                                           // steps before it, so it must stay after them.
                                                                           InvokeIfNecessary(InvokeBehavior.InvokePerProperty, () => OptionalProcessBody(msg, sender, subject, tempFileNamePrefix));
                                                                           InvokeIfNecessary(InvokeBehavior.InvokePerProperty, () => OptionalProcessAttachments(msg, tempFileNamePrefix));
                                                                       });
            }

            /// <summary>
            /// A matching condition hands the action to UiUtilities.Invoke. Any other value runs it
            /// directly on the current thread.
            /// </summary>
            private void InvokeIfNecessary(InvokeBehavior invokeCondition, Action invokeAction) {
                if (_invokeBehavior == invokeCondition) {
                    UiUtilities.Invoke(invokeAction);
                }
                else {
                    invokeAction();
                }
            }

            private String ReadSubject(RDOMail msg) {
                // Subject and sender are read for every message, whatever the body and attachment
                // choices are.
                return msg.Subject;
            }

            private RDOAddressEntry ReadSender(RDOMail msg) {
                RDOAddressEntry sender = msg.Sender;
                return sender;
            }

            /// <summary>
            /// In Read mode the body is fetched only so the property is accessed, and the value is
            /// then dropped. In NoAccess mode Body is never touched.
            /// </summary>
            private void OptionalProcessBody(RDOMail msg, RDOAddressEntry sender, String subject, String tempFileNamePrefix) {
                if (_bodyBehavior != PropertyBehavior.NoAccess) {
                    var body = msg.Body;

                    if (PropertyBehavior.SaveToFile == _bodyBehavior) {
                        // The body file name is the prefix plus ".txt", e.g. "m1" gives "m1.txt".
                        // It holds the sender name, the sender address, a blank line, the subject,
                        // a blank line, then the body.
                        using (StreamWriter w = File.CreateText(tempFileNamePrefix + ".txt")) {
                            // A null sender gives two empty lines in place of the name and
                            // address.
                            w.WriteLine(sender != null ? sender.Name : String.Empty);
                            w.WriteLine(sender != null ? sender.Address : String.Empty);
                            w.WriteLine();
                            // A null subject writes just a line break. File.CreateText replaces
                            // any existing file with the same name.
                            w.WriteLine(subject);
                            w.WriteLine();
                            w.WriteLine(body);
                        }
                    }
                }
            }

            private void OptionalProcessAttachments(RDOMail msg, String tempFileNamePrefix) {
                if (_attachmentBehavior != PropertyBehavior.NoAccess) {
                    // tempFileName is overwritten on each save and is not read after the loop.
                    String tempFileName = null;

                    // An empty Attachments collection does nothing in either mode.
                    foreach (RDOAttachment attach in msg.Attachments) {
                        if (PropertyBehavior.Read == _attachmentBehavior) {
                            // The array is fetched only to load the attachment data and is not
                            // kept.
                            var bytes = attach.AsArray;
                        }
                        else if (PropertyBehavior.SaveToFile == _attachmentBehavior) {
                            // Each attachment gets its own file name, the prefix plus "-" plus the
                            // cleaned file name, e.g. "m1" and "a.pdf" give "m1-a.pdf" if
                            // MakeValidFileName leaves the name unchanged.
                            tempFileName = tempFileNamePrefix + "-" + FileUtilities.MakeValidFileName(attach.FileName);
                            // Two attachments whose cleaned names match map to the same path.
                            attach.SaveAsFile(tempFileName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lays out the form and sets each group's default choice: No Access for body and
        /// attachments, calling thread as-is for invoke, and UI Thread for the crawler. The MAPI
        /// location group and its buttons are disabled, so Main STA stays checked.
        /// </summary>
        private void InitializeComponent() {
            lblDescription = new Label();
            bnStart = new Button();
            bnExit = new Button();
            stTestStatus = new StatusStrip();
            toolStripStatusLabel1 = new ToolStripStatusLabel();
            lblStatus = new ToolStripStatusLabel();
            progress = new ToolStripProgressBar();
            gbMapiLocation = new GroupBox();
            rbSeparateSTA = new RadioButton();
            rbMainSTA = new RadioButton();
            gbCrawler = new GroupBox();
            rbCrawlerNewThread = new RadioButton();
            rbCrawlerTheadPool = new RadioButton();
            rbCrawlerUiThread = new RadioButton();
            gbBodyAccess = new GroupBox();
            rbMsgBodySave = new RadioButton();
            rbMsgBodyRead = new RadioButton();
            rbMsgBodyNone = new RadioButton();
            gbAttachAccess = new GroupBox();
            rbAttachAccessSave = new RadioButton();
            rbAttachAccessRead = new RadioButton();
            rbAttachAccessNone = new RadioButton();
            gbInvokeBehavior = new GroupBox();
            rbInvokeBatch = new RadioButton();
            rbInvokePerProperty = new RadioButton();
            rbInvokeNone = new RadioButton();
            label1 = new Label();
            lblStartTime = new Label();
            lblElapsedTime = new Label();
            label3 = new Label();
            lblLastElapsedTime = new Label();
            label4 = new Label();
            stTestStatus.SuspendLayout();
            gbMapiLocation.SuspendLayout();
            gbCrawler.SuspendLayout();
            gbBodyAccess.SuspendLayout();
            gbAttachAccess.SuspendLayout();
            gbInvokeBehavior.SuspendLayout();
            SuspendLayout();
            // 
            // lblDescription
            // 
            lblDescription.Location = new System.Drawing.Point(13, 13);
            lblDescription.Name = "lblDescription";
            lblDescription.Size = new System.Drawing.Size(460, 34);
            lblDescription.TabIndex = 0;
            lblDescription.Text = "Testing UI responsiveness while under Redemption load.  Please select test options and then Start to continue...  or Exit to abort.";
            // 
            // bnStart
            // 
            bnStart.Location = new System.Drawing.Point(198, 436);
            bnStart.Name = "bnStart";
            bnStart.Size = new System.Drawing.Size(75, 23);
            bnStart.TabIndex = 8;
            bnStart.Text = "&Start";
            bnStart.UseVisualStyleBackColor = true;
            bnStart.Click += bnStart_Click;
            // 
            // bnExit
            // 
            bnExit.Location = new System.Drawing.Point(398, 436);
            bnExit.Name = "bnExit";
            bnExit.Size = new System.Drawing.Size(75, 23);
            bnExit.TabIndex = 9;
            bnExit.Text = "Exit";
            bnExit.UseVisualStyleBackColor = true;
            bnExit.Click += bnExit_Click;
            // 
            // stTestStatus
            // 
            stTestStatus.Items.AddRange(new ToolStripItem[] {toolStripStatusLabel1, lblStatus, progress});
            stTestStatus.Location = new System.Drawing.Point(0, 470);
            stTestStatus.Name = "stTestStatus";
            stTestStatus.Size = new System.Drawing.Size(485, 24);
            stTestStatus.TabIndex = 10;
            stTestStatus.Text = "Status";
            // 
            // toolStripStatusLabel1
            // 
            toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            toolStripStatusLabel1.Size = new System.Drawing.Size(42, 19);
            toolStripStatusLabel1.Text = "Status:";
            // 
            // lblStatus
            // 
            lblStatus.AutoSize = false;
            lblStatus.BorderSides = ToolStripStatusLabelBorderSides.All;
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(300, 19);
            lblStatus.Text = "Ready.";
            // 
            // progress
            // 
            progress.Name = "progress";
            progress.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            progress.Size = new System.Drawing.Size(110, 18);
            progress.Step = 5;
            progress.Style = ProgressBarStyle.Continuous;
            // 
            // gbMapiLocation
            // 
            gbMapiLocation.Controls.Add(rbSeparateSTA);
            gbMapiLocation.Controls.Add(rbMainSTA);
            gbMapiLocation.Enabled = false;
            gbMapiLocation.Location = new System.Drawing.Point(13, 58);
            gbMapiLocation.Name = "gbMapiLocation";
            gbMapiLocation.Size = new System.Drawing.Size(460, 48);
            gbMapiLocation.TabIndex = 11;
            gbMapiLocation.TabStop = false;
            gbMapiLocation.Text = "Redemption MAPI Session Location:";
            // 
            // rbSeparateSTA
            // 
            rbSeparateSTA.AutoSize = true;
            rbSeparateSTA.Enabled = false;
            rbSeparateSTA.Location = new System.Drawing.Point(180, 19);
            rbSeparateSTA.Name = "rbSeparateSTA";
            rbSeparateSTA.Size = new System.Drawing.Size(189, 17);
            rbSeparateSTA.TabIndex = 1;
            rbSeparateSTA.Text = "Separate STA (i.e. Non-UI Thread)";
            rbSeparateSTA.UseVisualStyleBackColor = true;
            // 
            // rbMainSTA
            // 
            rbMainSTA.AutoSize = true;
            rbMainSTA.Checked = true;
            rbMainSTA.Enabled = false;
            rbMainSTA.Location = new System.Drawing.Point(7, 20);
            rbMainSTA.Name = "rbMainSTA";
            rbMainSTA.Size = new System.Drawing.Size(146, 17);
            rbMainSTA.TabIndex = 0;
            rbMainSTA.TabStop = true;
            rbMainSTA.Text = "Main STA (i.e. UI Thread)";
            rbMainSTA.UseVisualStyleBackColor = true;
            // 
            // gbCrawler
            // 
            gbCrawler.Controls.Add(rbCrawlerNewThread);
            gbCrawler.Controls.Add(rbCrawlerTheadPool);
            gbCrawler.Controls.Add(rbCrawlerUiThread);
            gbCrawler.Location = new System.Drawing.Point(13, 120);
            gbCrawler.Name = "gbCrawler";
            gbCrawler.Size = new System.Drawing.Size(460, 49);
            gbCrawler.TabIndex = 12;
            gbCrawler.TabStop = false;
            gbCrawler.Text = "Crawler Thread:";
            // 
            // rbCrawlerNewThread
            // 
            rbCrawlerNewThread.AutoSize = true;
            rbCrawlerNewThread.Location = new System.Drawing.Point(309, 19);
            rbCrawlerNewThread.Name = "rbCrawlerNewThread";
            rbCrawlerNewThread.Size = new System.Drawing.Size(97, 17);
            rbCrawlerNewThread.TabIndex = 2;
            rbCrawlerNewThread.Text = "new Thread(...)";
            rbCrawlerNewThread.UseVisualStyleBackColor = true;
            // 
            // rbCrawlerTheadPool
            // 
            rbCrawlerTheadPool.AutoSize = true;
            rbCrawlerTheadPool.Location = new System.Drawing.Point(117, 19);
            rbCrawlerTheadPool.Name = "rbCrawlerTheadPool";
            rbCrawlerTheadPool.Size = new System.Drawing.Size(143, 17);
            rbCrawlerTheadPool.TabIndex = 1;
            rbCrawlerTheadPool.Text = "QueueLowPriorityItem(...)";
            rbCrawlerTheadPool.UseVisualStyleBackColor = true;
            // 
            // rbCrawlerUiThread
            // 
            rbCrawlerUiThread.AutoSize = true;
            rbCrawlerUiThread.Checked = true;
            rbCrawlerUiThread.Location = new System.Drawing.Point(7, 19);
            rbCrawlerUiThread.Name = "rbCrawlerUiThread";
            rbCrawlerUiThread.Size = new System.Drawing.Size(73, 17);
            rbCrawlerUiThread.TabIndex = 0;
            rbCrawlerUiThread.TabStop = true;
            rbCrawlerUiThread.Text = "UI Thread";
            rbCrawlerUiThread.UseVisualStyleBackColor = true;
            // 
            // gbBodyAccess
            // 
            gbBodyAccess.Controls.Add(rbMsgBodySave);
            gbBodyAccess.Controls.Add(rbMsgBodyRead);
            gbBodyAccess.Controls.Add(rbMsgBodyNone);
            gbBodyAccess.Location = new System.Drawing.Point(13, 182);
            gbBodyAccess.Name = "gbBodyAccess";
            gbBodyAccess.Size = new System.Drawing.Size(460, 53);
            gbBodyAccess.TabIndex = 13;
            gbBodyAccess.TabStop = false;
            gbBodyAccess.Text = "Message Body Operation:";
            // 
            // rbMsgBodySave
            // 
            rbMsgBodySave.AutoSize = true;
            rbMsgBodySave.Location = new System.Drawing.Point(326, 20);
            rbMsgBodySave.Name = "rbMsgBodySave";
            rbMsgBodySave.Size = new System.Drawing.Size(81, 17);
            rbMsgBodySave.TabIndex = 2;
            rbMsgBodySave.Text = "Save to File";
            rbMsgBodySave.UseVisualStyleBackColor = true;
            // 
            // rbMsgBodyRead
            // 
            rbMsgBodyRead.AutoSize = true;
            rbMsgBodyRead.Location = new System.Drawing.Point(170, 19);
            rbMsgBodyRead.Name = "rbMsgBodyRead";
            rbMsgBodyRead.Size = new System.Drawing.Size(51, 17);
            rbMsgBodyRead.TabIndex = 1;
            rbMsgBodyRead.Text = "Read";
            rbMsgBodyRead.UseVisualStyleBackColor = true;
            // 
            // rbMsgBodyNone
            // 
            rbMsgBodyNone.AutoSize = true;
            rbMsgBodyNone.Checked = true;
            rbMsgBodyNone.Location = new System.Drawing.Point(7, 20);
            rbMsgBodyNone.Name = "rbMsgBodyNone";
            rbMsgBodyNone.Size = new System.Drawing.Size(77, 17);
            rbMsgBodyNone.TabIndex = 0;
            rbMsgBodyNone.TabStop = true;
            rbMsgBodyNone.Text = "No Access";
            rbMsgBodyNone.UseVisualStyleBackColor = true;
            // 
            // gbAttachAccess
            // 
            gbAttachAccess.Controls.Add(rbAttachAccessSave);
            gbAttachAccess.Controls.Add(rbAttachAccessRead);
            gbAttachAccess.Controls.Add(rbAttachAccessNone);
            gbAttachAccess.Location = new System.Drawing.Point(12, 249);
            gbAttachAccess.Name = "gbAttachAccess";
            gbAttachAccess.Size = new System.Drawing.Size(460, 53);
            gbAttachAccess.TabIndex = 14;
            gbAttachAccess.TabStop = false;
            gbAttachAccess.Text = "Attachment(s) Operation:";
            // 
            // rbAttachAccessSave
            // 
            rbAttachAccessSave.AutoSize = true;
            rbAttachAccessSave.Location = new System.Drawing.Point(326, 20);
            rbAttachAccessSave.Name = "rbAttachAccessSave";
            rbAttachAccessSave.Size = new System.Drawing.Size(81, 17);
            rbAttachAccessSave.TabIndex = 2;
            rbAttachAccessSave.Text = "Save to File";
            rbAttachAccessSave.UseVisualStyleBackColor = true;
            // 
            // rbAttachAccessRead
            // 
            rbAttachAccessRead.AutoSize = true;
            rbAttachAccessRead.Location = new System.Drawing.Point(170, 19);
            rbAttachAccessRead.Name = "rbAttachAccessRead";
            rbAttachAccessRead.Size = new System.Drawing.Size(51, 17);
            rbAttachAccessRead.TabIndex = 1;
            rbAttachAccessRead.Text = "Read";
            rbAttachAccessRead.UseVisualStyleBackColor = true;
            // 
            // rbAttachAccessNone
            // 
            rbAttachAccessNone.AutoSize = true;
            rbAttachAccessNone.Checked = true;
            rbAttachAccessNone.Location = new System.Drawing.Point(7, 20);
            rbAttachAccessNone.Name = "rbAttachAccessNone";
            rbAttachAccessNone.Size = new System.Drawing.Size(77, 17);
            rbAttachAccessNone.TabIndex = 0;
            rbAttachAccessNone.TabStop = true;
            rbAttachAccessNone.Text = "No Access";
            rbAttachAccessNone.UseVisualStyleBackColor = true;
            // 
            // gbInvokeBehavior
            // 
            gbInvokeBehavior.Controls.Add(rbInvokeBatch);
            gbInvokeBehavior.Controls.Add(rbInvokePerProperty);
            gbInvokeBehavior.Controls.Add(rbInvokeNone);
            gbInvokeBehavior.Location = new System.Drawing.Point(13, 318);
            gbInvokeBehavior.Name = "gbInvokeBehavior";
            gbInvokeBehavior.Size = new System.Drawing.Size(460, 53);
            gbInvokeBehavior.TabIndex = 15;
            gbInvokeBehavior.TabStop = false;
            gbInvokeBehavior.Text = "Property Access UI.Invoke(...) Variations:";
            // 
            // rbInvokeBatch
            // 
            rbInvokeBatch.AutoSize = true;
            rbInvokeBatch.Location = new System.Drawing.Point(326, 20);
            rbInvokeBatch.Name = "rbInvokeBatch";
            rbInvokeBatch.Size = new System.Drawing.Size(103, 17);
            rbInvokeBatch.TabIndex = 2;
            rbInvokeBatch.Text = "Invoke for batch";
            rbInvokeBatch.UseVisualStyleBackColor = true;
            // 
            // rbInvokePerProperty
            // 
            rbInvokePerProperty.AutoSize = true;
            rbInvokePerProperty.Location = new System.Drawing.Point(170, 19);
            rbInvokePerProperty.Name = "rbInvokePerProperty";
            rbInvokePerProperty.Size = new System.Drawing.Size(117, 17);
            rbInvokePerProperty.TabIndex = 1;
            rbInvokePerProperty.Text = "Invoke per property";
            rbInvokePerProperty.UseVisualStyleBackColor = true;
            // 
            // rbInvokeNone
            // 
            rbInvokeNone.AutoSize = true;
            rbInvokeNone.Checked = true;
            rbInvokeNone.Location = new System.Drawing.Point(7, 20);
            rbInvokeNone.Name = "rbInvokeNone";
            rbInvokeNone.Size = new System.Drawing.Size(113, 17);
            rbInvokeNone.TabIndex = 0;
            rbInvokeNone.TabStop = true;
            rbInvokeNone.Text = "Calling thread as-is";
            rbInvokeNone.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(13, 397);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(58, 13);
            label1.TabIndex = 16;
            label1.Text = "Start Time:";
            // 
            // lblStartTime
            // 
            lblStartTime.AutoSize = true;
            lblStartTime.Location = new System.Drawing.Point(74, 397);
            lblStartTime.Name = "lblStartTime";
            lblStartTime.Size = new System.Drawing.Size(29, 13);
            lblStartTime.TabIndex = 17;
            lblStartTime.Text = "TBD";
            // 
            // lblElapsedTime
            // 
            lblElapsedTime.AutoSize = true;
            lblElapsedTime.Location = new System.Drawing.Point(232, 397);
            lblElapsedTime.Name = "lblElapsedTime";
            lblElapsedTime.Size = new System.Drawing.Size(29, 13);
            lblElapsedTime.TabIndex = 19;
            lblElapsedTime.Text = "TBD";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(159, 397);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(74, 13);
            label3.TabIndex = 18;
            label3.Text = "Elapsed Time:";
            // 
            // lblLastElapsedTime
            // 
            lblLastElapsedTime.AutoSize = true;
            lblLastElapsedTime.Location = new System.Drawing.Point(392, 397);
            lblLastElapsedTime.Name = "lblLastElapsedTime";
            lblLastElapsedTime.Size = new System.Drawing.Size(29, 13);
            lblLastElapsedTime.TabIndex = 21;
            lblLastElapsedTime.Text = "TBD";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(319, 397);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(71, 13);
            label4.TabIndex = 20;
            label4.Text = "Last Elapsed:";
            // 
            // UiResponsivenessTestingDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(485, 494);
            Controls.Add(lblLastElapsedTime);
            Controls.Add(label4);
            Controls.Add(lblElapsedTime);
            Controls.Add(label3);
            Controls.Add(lblStartTime);
            Controls.Add(label1);
            Controls.Add(gbInvokeBehavior);
            Controls.Add(gbAttachAccess);
            Controls.Add(gbBodyAccess);
            Controls.Add(gbCrawler);
            Controls.Add(gbMapiLocation);
            Controls.Add(stTestStatus);
            Controls.Add(bnExit);
            Controls.Add(bnStart);
            Controls.Add(lblDescription);
            Name = "UiResponsivenessTestingDialog";
            Text = "UiResponsivenessTestingDialog";
            stTestStatus.ResumeLayout(false);
            stTestStatus.PerformLayout();
            gbMapiLocation.ResumeLayout(false);
            gbMapiLocation.PerformLayout();
            gbCrawler.ResumeLayout(false);
            gbCrawler.PerformLayout();
            gbBodyAccess.ResumeLayout(false);
            gbBodyAccess.PerformLayout();
            gbAttachAccess.ResumeLayout(false);
            gbAttachAccess.PerformLayout();
            gbInvokeBehavior.ResumeLayout(false);
            gbInvokeBehavior.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components;
        private Label lblDescription;
        private Button bnStart;
        private Button bnExit;
        private StatusStrip stTestStatus;
        private ToolStripStatusLabel toolStripStatusLabel1;
        /// <summary>
        /// lblStatus and progress are changed after construction only inside actions queued by
        /// SetStatus, SetProgress and ResetUi.
        /// </summary>
        private ToolStripStatusLabel lblStatus;
        private ToolStripProgressBar progress;
        private GroupBox gbMapiLocation;
        private RadioButton rbSeparateSTA;
        private RadioButton rbMainSTA;
        private GroupBox gbCrawler;
        private RadioButton rbCrawlerTheadPool;
        private RadioButton rbCrawlerUiThread;
        private RadioButton rbCrawlerNewThread;
        private GroupBox gbBodyAccess;
        private RadioButton rbMsgBodySave;
        private RadioButton rbMsgBodyRead;
        private RadioButton rbMsgBodyNone;
        private GroupBox gbAttachAccess;
        private RadioButton rbAttachAccessSave;
        private RadioButton rbAttachAccessRead;
        private RadioButton rbAttachAccessNone;
        private GroupBox gbInvokeBehavior;
        private RadioButton rbInvokeBatch;
        private RadioButton rbInvokePerProperty;
        private RadioButton rbInvokeNone;
        private Label label1;
        private Label lblStartTime;
        /// <summary>
        /// SetProgress writes the elapsed time here. The next start copies it into
        /// lblLastElapsedTime before resetting it to zero.
        /// </summary>
        private Label lblElapsedTime;
        private Label label3;
        private Label lblLastElapsedTime;
        private Label label4;

        /// <summary>
        /// Holds DateTime's default value until the first Start click sets it in SetStartedUi.
        /// </summary>
        private DateTime _startTime;
    }
}
