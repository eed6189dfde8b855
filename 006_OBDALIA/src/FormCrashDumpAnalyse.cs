using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Management;

/// <summary>
/// Dialog that scans a crash dump file on a worker thread, collects each recorded entry with its
/// decoded timestamps into crashDumpAnalysis, and closes itself when the scan ends.
/// </summary>
public class FormCrashDumpAnalyse : Form
{
	//
	// members
	//
	private string crashDumpFileName;

	/// <summary>
	/// Filled by the worker thread; set to null when the user cancels, so callers must check for
	/// null before reading it.
	/// </summary>
	public StringBuilder crashDumpAnalysis;
	private Thread threadCrashDumpAnalysis;
	/// <summary>
	/// Bound to PerformStepProgressBar; the worker thread calls it through progressBar.Invoke
	/// so that controls are only touched on the UI thread.
	/// </summary>
	private DelegatePerformStepProgressBar delegatePerformStepProgressBar;
	private FormMain parentForm;

	public FormCrashDumpAnalyse(FormMain _formMain, string _crashDumpFileName)
	{
		//
		// constructor
		//
		parentForm = _formMain;
		crashDumpFileName = _crashDumpFileName;
		crashDumpAnalysis = new StringBuilder();
		InitializeComponent();
		// Maximum 100 with Step 1 means one PerformStep per hundredth of the file, so the bar
		// value equals the percent shown in the label.
		progressBar.Value = 0;
		progressBar.Step = 1;
		progressBar.Maximum = 100;
		delegatePerformStepProgressBar = new DelegatePerformStepProgressBar(PerformStepProgressBar);
	}

	//
	// methods
	//
	private void FormCrashDumpAnalyseOnLoad(object obj, EventArgs ea)
	{
		//
		// on FormCrashDumpAnalyse.Load
		// put this form in the middle of the parent window
		//
		this.Location = new Point(Convert.ToInt32(parentForm.Location.X + parentForm.Size.Width / 2 - this.Size.Width / 2), 
								  Convert.ToInt32(parentForm.Location.Y + parentForm.Size.Height / 2 - this.Size.Height / 2));
	}

	/// <summary>
	/// Starts the scan and returns at once; the worker closes the form through the delegate when it
	/// finishes.
	/// </summary>
	public void PerformCrashDumpAnalysis()
	{
		threadCrashDumpAnalysis = new Thread(new ThreadStart(performCrashDumpAnalysisThreadMain));
		threadCrashDumpAnalysis.Start();
	}

	/// <summary>
	/// Byte-by-byte state machine: match the entry header, read the entry name up to '#', then read
	/// blocks of binary marker 3, twelve time bytes and marker 4, followed by ASCII text, until the
	/// end header closes the entry.
	/// </summary>
	public void performCrashDumpAnalysisThreadMain()
	{
		UInt32 low;
		Int64 high;
		DateTime crashTime;

		FileStream fileStreamIn = null;

		long counter = 0;
		long progressBarCounter = 0;
		// Argument array for the delegate: progressArgs[0] is the finished flag and progressArgs[1] is
		// the percent reached.
		object[] progressArgs = { false, 0 };

		if (crashDumpFileName != null)
		{
			StringBuilder crashDumpEntry = new StringBuilder();
			StringBuilder crashDumpEntryHeader = new StringBuilder(StaticTraceConcept.crashDumpBeginFunctionMarker + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + StaticTraceConcept.beginFunctionNameMarker);
			StringBuilder crashDumpEntryHeaderEnd = new StringBuilder(StaticTraceConcept.crashDumpBeginFunctionMarker + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + StaticTraceConcept.endFunctionNameMarker);
			StringBuilder crashDumpEntryCrbBeginTime = new StringBuilder();
			StringBuilder crashDumpEntryCrbEndTime = new StringBuilder();
			// Points at the begin-time or end-time builder, whichever should receive the next
			// timestamp and the ASCII text after it.
			StringBuilder appendTo = crashDumpEntryCrbBeginTime;
			long hundredthOfFileLength;
			int fileByte;

			int iCrashDumpEntryHeaderCounter = 0;
			int iCrashDumpEntryHeaderEndCounter = 0;
			bool isCrashDumpEntryHeaderFound = false;
			bool isBinaryHeaderFound = false;
			bool isAscii = false;
			UInt32[] timeAsByte = new UInt32[12];

			int timePositionCounter = 0;
			UInt32 crbBeginTimeToCompare;
			// UInt32.MaxValue means no begin time has been seen yet in the current entry.
			crbBeginTimeToCompare = UInt32.MaxValue;

			try
			{
				//open the file for read only 
				//it may still be open for writing, hence FileShare.ReadWrite
				fileStreamIn = File.Open(crashDumpFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				if (fileStreamIn != null)
				{
					//update progress bar for every 100th of file length
					hundredthOfFileLength = fileStreamIn.Length / 100;

					// Each file byte costs one ReadByte call, so scanning time grows linearly with
					// file size.
					while (true)
					{
						fileByte = fileStreamIn.ReadByte();
						//there are binary data in the file so -1 is EOF not 0
						if (fileByte == -1)
						{
							//close file
							fileStreamIn.Close();

							//and we are done
							break;
						}

						//increment position counter for offset calculation
						counter = counter + 1;

						//are we at 100th of file length? if so update progress bar
						if (counter == hundredthOfFileLength)
						{
							// The counter counts only the bytes of the outer loop; bytes read
							// inside the entry-name loop are not counted, so the percent can fall
							// short of 100 before EOF.
							counter = 0;
							progressArgs[1] = (progressBarCounter = progressBarCounter + 1);
							progressBar.Invoke(delegatePerformStepProgressBar, progressArgs);
						}

						//
						// search for entry header
						//
						if (!isCrashDumpEntryHeaderFound)
						{
							// On a mismatch the matcher searches a partial match again from its second
							// byte, so a header that begins inside it is found.
							if (fileByte == crashDumpEntryHeader[iCrashDumpEntryHeaderCounter])
							{
								iCrashDumpEntryHeaderCounter = iCrashDumpEntryHeaderCounter + 1; //found char

								if (iCrashDumpEntryHeaderCounter >= crashDumpEntryHeader.Length)
								{
									isCrashDumpEntryHeaderFound = true;
									iCrashDumpEntryHeaderCounter = 0;

									//
									// read the entry name until '#' is found
									//
									while (true)
									{
										fileByte = fileStreamIn.ReadByte();
										if (fileByte == '#' || fileByte == -1)
										{
											break;
										}
										else
										{
											crashDumpEntry.Append((char)fileByte);
										}
									}
								}
							}
							else //fileByte != crashDumpEntryHeader[iCrashDumpEntryHeaderCounter]
							{
								if (iCrashDumpEntryHeaderCounter > 0)
								{
									fileStreamIn.Seek(-iCrashDumpEntryHeaderCounter, SeekOrigin.Current);
								}
								iCrashDumpEntryHeaderCounter = 0; //reset the counter because when we are here a char did not match
							}
							// While no header has been found, every byte is consumed by the header
							// search and never reaches the time or ASCII parsing below.
							continue;
						}
						else
						//
						// search for entry header end
						//
						{
							if (fileByte == crashDumpEntryHeaderEnd[iCrashDumpEntryHeaderEndCounter])
							{
								iCrashDumpEntryHeaderEndCounter = iCrashDumpEntryHeaderEndCounter + 1; //found char

								if (iCrashDumpEntryHeaderEndCounter >= crashDumpEntryHeaderEnd.Length)
								{
									//we are done and can append the string to the callstack stringbuilder
									isCrashDumpEntryHeaderFound = false;
									// Clear all parser state so the next entry starts from the
									// header search.
									isBinaryHeaderFound = false;
									isAscii = false;
									iCrashDumpEntryHeaderCounter = 0;
									iCrashDumpEntryHeaderEndCounter = 0;
									timePositionCounter = 0;

									//only if there is really an entry
									if (crashDumpEntryCrbBeginTime.Length > 0 || crashDumpEntryCrbEndTime.Length > 0)
									{
										//
										//get the entry ready and append it to the main stringbuilder
										//
										crashDumpAnalysis.Append(StaticTraceConcept.newLineCommentMarker + crashDumpEntry.ToString() + StaticTraceConcept.beginFunctionNameMarker); //the header of this entry
										// End times are written before begin times, so each entry
										// shows its later timeline first.
										crashDumpAnalysis.Append(crashDumpEntryCrbEndTime.ToString());
										crashDumpAnalysis.Append(crashDumpEntryCrbBeginTime.ToString());
										crashDumpAnalysis.Append(StaticTraceConcept.endFunctionNameMarker + crashDumpEntry.ToString() + "\n"); //the footer of this entry

										// Removes any header or end-header markers that were
										// copied into the collected text; the Replace runs over
										// the whole accumulated result each time an entry closes.
										crashDumpAnalysis.Replace(StaticTraceConcept.crashDumpBeginFunctionMarker + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + StaticTraceConcept.endFunctionNameMarker, "");
										crashDumpAnalysis.Replace(StaticTraceConcept.crashDumpBeginFunctionMarker + TraceConceptDefines.COMPANY_AND_DEPARTMENT_ID + StaticTraceConcept.beginFunctionNameMarker, "");
									}

									//reset to first (aka set to zero) timeline
									appendTo = crashDumpEntryCrbBeginTime;

									//
									//reset all string builders for
									//the iteration of the next entry
									// - crash dump begin time
									// - crash dump end time
									// - crash dump entry itself
									//  
									crashDumpEntryCrbEndTime.Length = 0;
									crashDumpEntryCrbBeginTime.Length = 0;
									crashDumpEntry.Length = 0;
									// Back to "no begin time seen" for the next entry.
									crbBeginTimeToCompare = UInt32.MaxValue;
									continue;
								}
							}
							else //fileByte != crashDumpEntryHeaderEnd[iCrashDumpEntryHeaderEndCounter]
							{
								iCrashDumpEntryHeaderEndCounter = 0; //reset the counter because when we are here a char did not match
							}
						}

						//
						// search for binary header 
						//
						if (!isBinaryHeaderFound && fileByte == 3)
						{
							// Marker 3 opens a block of twelve time bytes that must be followed by
							// marker 4.
							isBinaryHeaderFound = true;
							isAscii = false;
						}
						else if (isBinaryHeaderFound && fileByte == 4 && timePositionCounter == 12)
						{
							isBinaryHeaderFound = false;
							isAscii = true;
							timePositionCounter = 0;

							//first convert it then compare...
							low = (timeAsByte[0] + 256 * timeAsByte[1] + (uint)Math.Pow(256, 2) * timeAsByte[2] + (uint)Math.Pow(256, 3) * timeAsByte[3]);
							// The twelve bytes are little-endian: bytes 0–3 give low as a UInt32,
							// and bytes 4–11 give the 64-bit FILETIME used for the date. For
							// example, bytes 01 02 00 00 give low = 1 + 2·256 = 513.
							high = (timeAsByte[4] + 256 * timeAsByte[5] + (long)Math.Pow(256, 2) * timeAsByte[6] + (long)Math.Pow(256, 3) * timeAsByte[7] +
									(long)Math.Pow(256, 4) * timeAsByte[8] + (long)Math.Pow(256, 5) * timeAsByte[9] + (long)Math.Pow(256, 6) * timeAsByte[10] + (long)Math.Pow(256, 7) * timeAsByte[11]);

							try
							{
								// FromFileTime throws for negative or out-of-range values, so
								// garbage bytes reset the whole entry instead of stopping the
								// scan.
								crashTime = DateTime.FromFileTime(high); //we can be here with invalid binary data
							}
							catch (Exception)
							{
								//do exactly same things as at reset above
								isCrashDumpEntryHeaderFound = false;
								isBinaryHeaderFound = false;
								isAscii = false;
								iCrashDumpEntryHeaderCounter = 0;
								iCrashDumpEntryHeaderEndCounter = 0;
								timePositionCounter = 0;

								//reset to first (aka set to zero) timeline
								appendTo = crashDumpEntryCrbBeginTime;

								crashDumpEntryCrbEndTime.Length = 0;
								crashDumpEntryCrbBeginTime.Length = 0;
								crashDumpEntry.Length = 0;
								crbBeginTimeToCompare = UInt32.MaxValue;

								//and jump out
								continue;
							}


							// While low keeps increasing, times go to the begin timeline; the
							// first value that does not increase switches to the end timeline.
							if (crbBeginTimeToCompare == UInt32.MaxValue || low > crbBeginTimeToCompare)
							{
								appendTo = crashDumpEntryCrbBeginTime;
								crbBeginTimeToCompare = low;
							}
							else
							{
								// MaxValue - 1 blocks the "no begin seen" test, so only a low
								// above MaxValue - 1 could switch back to the begin timeline.
								crbBeginTimeToCompare = UInt32.MaxValue - 1;
								appendTo = crashDumpEntryCrbEndTime;
							}

							// Each timestamp starts on its own line unless the builder already
							// ends with a line feed.
							if (appendTo.Length > 0 && appendTo[appendTo.Length - 1] != '\x0A')
							{
								appendTo.Append(StaticTraceConcept.newline);
							}
							appendTo.Append(crashTime.ToString(StaticTraceConcept.crashDumpTimeDateFormat));


						}
						else if (isBinaryHeaderFound)
						{
							isAscii = false;

							// If a thirteenth byte follows twelve time bytes and it is not marker
							// 4, the block is dropped.
							if (timePositionCounter == 12)
							{
								isBinaryHeaderFound = false;
								timePositionCounter = 0;
							}
							else
							{
								timeAsByte[timePositionCounter] = (uint)fileByte;
								timePositionCounter = timePositionCounter + 1;
							}


						}
						else if (fileByte == '\x05')
						{
							//ok kind of separator (cann be before or after)
							isAscii = false;
						}
						//
						// read ASCII data, 0 is the string terminator
						//
						else if (fileByte != '\x00' && fileByte <= 126)
						{
							// ASCII text is kept only after a valid time block and only when a
							// timestamp has already been appended, so text is never added to an
							// empty timeline.
							if (isAscii)
							{
								if (appendTo.Length > 0)
								{
									appendTo.Append((char)fileByte);
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// A null stream means File.Open failed; otherwise the failure happened during
				// reading.
				if (fileStreamIn == null)
				{
					crashDumpAnalysis.Append(StaticTraceConcept.crashDumpOpenFileFailed);
				}
				else
				{
					fileStreamIn.Close();
					crashDumpAnalysis.Append(StaticTraceConcept.crashDumpEditingFailed);
				}
			}
		}

		// Sent in every case, including a null file name or a failure, so the dialog always
		// closes.
		progressArgs[0] = true;
		progressBar.Invoke(delegatePerformStepProgressBar, progressArgs);
	}

	/// <summary>
	/// Runs on the UI thread; a progress call steps the bar, and the finished call closes the form.
	/// </summary>
	private void PerformStepProgressBar(bool bFinished, long progress)
	{
		if (!bFinished)
		{
			labelProgress.Text = progress.ToString() + "%";
			progressBar.PerformStep();
			return;
		}
		this.Close();
	}

	private void ButtonCancelOnClick(object obj, EventArgs ea)
	{
		// Thread.Abort raises ThreadAbortException in the worker; the catch there closes the
		// stream and appends a failure text to crashDumpAnalysis, which is then set to null.
		threadCrashDumpAnalysis.Abort();
		threadCrashDumpAnalysis.Join();
		threadCrashDumpAnalysis = null;
		crashDumpAnalysis = null;
		this.Close();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Dialog Windows Design
	private void InitializeComponent()
	{
		this.progressBar = new System.Windows.Forms.ProgressBar();
		this.labelProgress = new System.Windows.Forms.Label();
		this.buttonCancel = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// progressBar
		// 
		this.progressBar.Location = new System.Drawing.Point(17, 15);
		this.progressBar.Name = "progressBar";
		this.progressBar.Size = new System.Drawing.Size(260, 19);
		this.progressBar.Step = 1;
		this.progressBar.TabIndex = 0;
		this.progressBar.UseWaitCursor = true;
		// 
		// labelProgress
		// 
		this.labelProgress.AutoSize = true;
		this.labelProgress.Location = new System.Drawing.Point(289, 18);
		this.labelProgress.Name = "labelProgress";
		this.labelProgress.Size = new System.Drawing.Size(24, 13);
		this.labelProgress.TabIndex = 1;
		this.labelProgress.Text = "0%";
		this.labelProgress.UseWaitCursor = true;
		// 
		// buttonCancel
		// 
		this.buttonCancel.Location = new System.Drawing.Point(128, 49);
		this.buttonCancel.Name = "buttonCancel";
		this.buttonCancel.Size = new System.Drawing.Size(76, 24);
		this.buttonCancel.TabIndex = 2;
		this.buttonCancel.Text = "Cancel";
		this.buttonCancel.UseVisualStyleBackColor = true;
		this.buttonCancel.UseWaitCursor = true;
		this.buttonCancel.Click += new System.EventHandler(this.ButtonCancelOnClick);
		// 
		// FormCrashDumpAnalyse
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(328, 85);
		this.ControlBox = false;
		this.Controls.Add(this.buttonCancel);
		this.Controls.Add(this.labelProgress);
		this.Controls.Add(this.progressBar);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "FormCrashDumpAnalyse";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		this.Text = "Searching for crash dump entries";
		this.UseWaitCursor = true;
		this.Load += new System.EventHandler(this.FormCrashDumpAnalyseOnLoad);
		this.ResumeLayout(false);
		this.PerformLayout();

	}
	#endregion
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.ProgressBar progressBar;
	private System.Windows.Forms.Label labelProgress;
	private System.Windows.Forms.Button buttonCancel;
}
