/*
 * Copies item data into Redemption RDO objects for a PST store. SaveTaskItemToPST gets or creates
 * the target folder through CreateFolderIfNotPresent and adds a new RDO task. It copies scalar
 * fields, attachments and recurrence onto the task, then saves it with a retry loop governed by
 * DiskFullContinue, and releases the folder and task COM objects in finally.
 * IsEmbeddedItemsPresent scans a source mail for embedded messages or .eml-named attachments, and
 * RemoveAllEmbededEMLAttachments strips .eml and .dat attachments from an RDO mail. All three
 * methods log failures through the shared static m_objLogFile and report through a bool.
 */
using Redemption;
using Logger;
using PSTWriter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PSTWriter
{
    public partial class RedemptionWriter: PSTWriter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsEmbeddedItemsPresent(TORTEZA.SysMessagingItems.Mail p_objMail)
		{
			// Result accumulator; stays false unless a qualifying attachment is found, so a null
			// mail, a null collection or zero attachments all yield false.
			bool flag = false;
			string methodBase = "IsEmbeddedItemsPresent";
			bool flag1;
			try
			{
				if ((p_objMail == null || p_objMail.Attachments == null ? false : p_objMail.Attachments.Count != 0))
				{
					int count = p_objMail.Attachments.Count;
					// Walks the source collection with zero-based indexes and stops at the first
					// match, so only the existence of one qualifying attachment is reported, not
					// how many.
					for (short i = 0; i < count; i = (short)(i + 1))
					{
						// Per-attachment try keeps one unreadable attachment from aborting the
						// scan; the error is logged and the loop moves to the next index.
						try
						{
							TORTEZA.SysMessagingItems.Attachment attachment = (TORTEZA.SysMessagingItems.Attachment)p_objMail.Attachments[(int)i];
							// An embedded attachment only counts when it actually carries an
							// EmbeddedMessage; an embedded flag with a null message falls through
							// without matching.
							if ((attachment == null ? false : attachment.IsEmbeded))
							{
								if (attachment.EmbeddedMessage != null)
								{
									flag = true;
									break;
								}
							}
							else if ((attachment == null || string.IsNullOrEmpty(attachment.FileName) ? false : attachment.FileName.EndsWith(".eml")))
							{
								flag = true;
								break;
							}
						}
						catch (Exception exception)
						{
							RedemptionWriter.m_objLogFile.LogInformation("In loop");
							RedemptionWriter.m_objLogFile.LogError("RedemptionWriter", methodBase, exception);
						}
					}
					// Both branches hand back the accumulated flag, so the outer catch is the only
					// other exit and it also returns whatever was found before the failure.
					flag1 = flag;
				}
				else
				{
					flag1 = flag;
				}
			}
			catch (Exception exception1)
			{
				RedemptionWriter.m_objLogFile.LogError("RedemptionWriter", methodBase, exception1);
				flag1 = flag;
			}
			return flag1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool RemoveAllEmbededEMLAttachments(ref RDOMail p_objMail)
		{
			string methodBase = "RemoveAllEmbededEMLAttachments";
			bool flag = false;
			// Holds the file names chosen for removal; collected in a first pass so the second
			// pass can delete while the collection indexes shift.
			ArrayList arrayLists = null;
			int count = 0;
			bool flag1;
			try
			{
				try
				{
					if ((p_objMail == null || p_objMail.Attachments == null ? false : p_objMail.Attachments.Count != 0))
					{
						count = p_objMail.Attachments.Count;
						arrayLists = new ArrayList();
						// First pass walks indexes 1 through count on the RDO attachment
						// collection and records every name ending in ".eml" or ".dat"; a null
						// FileName throws, is logged, and that attachment is skipped.
						for (short i = 1; i <= count; i = (short)(i + 1))
						{
							try
							{
								RDOAttachment item = p_objMail.Attachments[i];
								if (item.FileName.EndsWith(".eml"))
								{
									// The return value is true as soon as one removable name has
									// been recorded, whether or not the later removal succeeds.
									flag = true;
									arrayLists.Add(item.FileName);
								}
								else if (item.FileName.EndsWith(".dat"))
								{
									flag = true;
									arrayLists.Add(item.FileName);
								}
							}
							catch (Exception exception)
							{
								RedemptionWriter.m_objLogFile.LogInformation("In loop");
								RedemptionWriter.m_objLogFile.LogError("RedemptionWriter", methodBase, exception);
							}
						}
						// Second pass removes every attachment whose name was recorded, so any
						// other attachment sharing a recorded name is removed too.
						for (short j = 1; j <= count; j = (short)(j + 1))
						{
							try
							{
								RDOAttachment rDOAttachment = p_objMail.Attachments[j];
								if (rDOAttachment != null)
								{
									if (!arrayLists.Contains(rDOAttachment.FileName))
									{
										continue;
									}
									// Removing shifts later attachments down one index, so the
									// loop restarts: j is set to 0, the loop increment makes it 1,
									// and count is refreshed. Example: with names a.eml, b.txt,
									// c.dat, removing index 1 restarts at b.txt; c.dat, now at
									// index 2, is removed next; the final restart finds only b.txt
									// and ends.
									p_objMail.Attachments.Remove(j);
									j = 0;
									count = p_objMail.Attachments.Count;
								}
							}
							catch (Exception exception1)
							{
								RedemptionWriter.m_objLogFile.LogInformation("In loop");
								RedemptionWriter.m_objLogFile.LogError("RedemptionWriter", methodBase, exception1);
							}
						}
						flag1 = flag;
					}
					else
					{
						flag1 = flag;
					}
				}
				catch (Exception exception2)
				{
					RedemptionWriter.m_objLogFile.LogError("RedemptionWriter", methodBase, exception2);
					flag1 = flag;
				}
			}
			finally
			{
				// The name list is cleared in finally so it is released on both the normal and the
				// failing path.
				if (arrayLists != null)
				{
					arrayLists.Clear();
					arrayLists = null;
				}
			}
			return flag1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool SaveTaskItemToPST(TORTEZA.SysMessagingItems.GenericMessageItem f_messageItem, string FolderPath)
		{
			// Label passed to every LogError call from this method to identify the source of the
			// message.
			string methodBase = "createTaskItem";
			RDOFolder rDOFolder = null;
			TORTEZA.SysMessagingItems.TaskItem taskItem = null;
			RDOTaskItem rDOTaskItem = null;
			RDORecurrencePattern rDORecurrencePattern = null;
			// Set once a plain-text body has been written; it makes the plain body take precedence
			// over HTMLBody and RTFBody further down.
			bool flag = false;
			// Method result; becomes true only after rDOTaskItem.Save succeeds in the retry loop
			// below.
			bool flag1 = false;
			bool flag2;
			try
			{
				try
				{
					rDOFolder = CreateFolderIfNotPresent(FolderPath);
					// A source item of another type throws InvalidCastException here; the outer
					// catch logs it and the method returns false without adding a task.
					taskItem = (TORTEZA.SysMessagingItems.TaskItem)f_messageItem;
					rDOTaskItem = (RDOTaskItem)rDOFolder.Items.Add(rdoItemType.olTaskItem);
					// Failures anywhere in field copying, attachments or recurrence are caught at
					// the end of this block and logged, and the partly filled task is still saved
					// afterwards.
					try
					{
						rDOTaskItem.ActualWork = taskItem.ActualWork;
						rDOTaskItem.AlternateRecipientAllowed = taskItem.AlternateRecipientAllowed;
						rDOTaskItem.AutoForwarded = taskItem.AutoForwarded;
						rDOTaskItem.BCC = taskItem.BCC;
						rDOTaskItem.BillingInformation = taskItem.BillingInformation;
						if (!string.IsNullOrEmpty(taskItem.Body))
						{
							rDOTaskItem.Body = taskItem.Body;
							rDOTaskItem.BodyFormat = 1;
							flag = true;
						}
						rDOTaskItem.CardData = taskItem.CardData;
						// Categories has its own try so a failing assignment only logs the message
						// and stack trace and the remaining fields are still copied.
						try
						{
							rDOTaskItem.Categories = taskItem.Categories;
						}
						catch (Exception exception)
						{
							RedemptionWriter.m_objLogFile.LogInformation(exception.Message);
							RedemptionWriter.m_objLogFile.LogInformation(exception.StackTrace);
						}
						rDOTaskItem.CC = taskItem.CC;
						rDOTaskItem.Companies = taskItem.Companies;
						rDOTaskItem.Complete = taskItem.Complete;
						rDOTaskItem.ConversationTopic = taskItem.ConversationTopic;
						// Dates are copied only when they are neither DateTime.MinValue nor
						// DateTime.MaxValue, so either extreme leaves the RDO property at its
						// default; the same guard repeats for every date below.
						if ((taskItem.DateCompleted == DateTime.MinValue ? false : taskItem.DateCompleted != DateTime.MaxValue))
						{
							rDOTaskItem.DateCompleted = taskItem.DateCompleted;
						}
						if ((taskItem.DeferredDeliveryTime == DateTime.MinValue ? false : taskItem.DeferredDeliveryTime != DateTime.MaxValue))
						{
							rDOTaskItem.DeferredDeliveryTime = taskItem.DeferredDeliveryTime;
						}
						rDOTaskItem.DelegationState = (rdoTaskDelegationState)taskItem.DelegationState;
						rDOTaskItem.DeleteAfterSubmit = taskItem.DeleteAfterSubmit;
						rDOTaskItem.DownloadPictures = taskItem.DownloadPictures;
						if ((taskItem.ExpiryTime == DateTime.MinValue ? false : taskItem.ExpiryTime != DateTime.MaxValue))
						{
							rDOTaskItem.ExpiryTime = taskItem.ExpiryTime;
						}
						if ((taskItem.FlagDueBy == DateTime.MinValue ? false : taskItem.FlagDueBy != DateTime.MaxValue))
						{
							rDOTaskItem.FlagDueBy = taskItem.FlagDueBy;
						}
						rDOTaskItem.FlagIcon = taskItem.FlagIcon;
						taskItem.FlagRequest = taskItem.FlagRequest;
						rDOTaskItem.FlagStatus = taskItem.FlagStatus;
						rDOTaskItem.HidePaperClip = taskItem.HidePaperClip;
						// HTML is used only when no plain body was written; if RTFBody is also set
						// it is applied afterwards and its BodyFormat value replaces this one.
						if ((!string.IsNullOrEmpty(taskItem.HTMLBody) && !flag))
						{
							rDOTaskItem.HTMLBody = taskItem.HTMLBody;
							rDOTaskItem.BodyFormat = 2;
						}
						rDOTaskItem.Importance = taskItem.Importance;
						rDOTaskItem.InternetCodepage = taskItem.InternetCodepage;
						// The message class is fixed rather than copied, so every saved item
						// carries the task class regardless of the source value.
						rDOTaskItem.MessageClass = "IPM.Task";
						if (taskItem.Mileage != null)
						{
							rDOTaskItem.Mileage = taskItem.Mileage;
						}
						rDOTaskItem.NoAging = taskItem.NoAging;
						rDOTaskItem.Ordinal = taskItem.Ordinal;
						rDOTaskItem.OriginatorDeliveryReportRequested = taskItem.OriginatorDeliveryReportRequested;
						rDOTaskItem.Owner = taskItem.Owner;
						rDOTaskItem.PercentComplete = taskItem.PercentComplete;
						rDOTaskItem.ReadReceiptRequested = taskItem.ReadReceiptRequested;
						rDOTaskItem.ReceivedByEntryID = taskItem.ReceivedByEntryID;
						rDOTaskItem.ReceivedByName = taskItem.ReceivedByName;
						rDOTaskItem.ReceivedOnBehalfOfEntryID = taskItem.ReceivedOnBehalfOfEntryID;
						rDOTaskItem.ReceivedOnBehalfOfName = taskItem.ReceivedOnBehalfOfName;
						if ((taskItem.ReceivedTime == DateTime.MinValue ? false : taskItem.ReceivedTime != DateTime.MaxValue))
						{
							rDOTaskItem.ReceivedTime = taskItem.ReceivedTime;
						}
						rDOTaskItem.RecipientReassignmentProhibited = taskItem.RecipientReassignmentProhibited;
						rDOTaskItem.ReminderOverrideDefault = taskItem.ReminderOverrideDefault;
						// Reminder settings, including the sound and the time, are copied only
						// when the source reminder is on; with ReminderSet false none of them are
						// written.
						if (taskItem.ReminderSet)
						{
							rDOTaskItem.ReminderPlaySound = taskItem.ReminderPlaySound;
							rDOTaskItem.ReminderSet = taskItem.ReminderSet;
							rDOTaskItem.ReminderSoundFile = taskItem.ReminderSoundFile;
							if ((taskItem.ReminderTime == DateTime.MinValue ? false : taskItem.ReminderTime != DateTime.MaxValue))
							{
								rDOTaskItem.ReminderTime = taskItem.ReminderTime;
							}
						}
						rDOTaskItem.Role = taskItem.Role;
						if ((!string.IsNullOrEmpty(taskItem.RTFBody) && !flag))
						{
							rDOTaskItem.RTFBody = taskItem.RTFBody;
							rDOTaskItem.BodyFormat = 3;
						}
						rDOTaskItem.SchedulePlusPriority = taskItem.SchedulePlusPriority;
						rDOTaskItem.SenderEmailAddress = taskItem.SenderEmailAddress;
						rDOTaskItem.SenderEmailType = taskItem.SenderEmailType;
						rDOTaskItem.SenderEntryID = taskItem.SenderEntryID;
						rDOTaskItem.SenderName = taskItem.SenderName;
						rDOTaskItem.Sensitivity = taskItem.Sensitivity;
						rDOTaskItem.Sent = taskItem.Sent;
						if ((taskItem.SentOn == DateTime.MinValue ? false : taskItem.SentOn != DateTime.MaxValue))
						{
							rDOTaskItem.SentOn = taskItem.SentOn;
						}
						rDOTaskItem.SentOnBehalfOfEmailAddress = taskItem.SentOnBehalfOfEmailAddress;
						rDOTaskItem.SentOnBehalfOfEmailType = taskItem.SentOnBehalfOfEmailType;
						rDOTaskItem.SentOnBehalfOfEntryID = taskItem.SentOnBehalfOfEntryID;
						rDOTaskItem.SentOnBehalfOfName = taskItem.SentOnBehalfOfName;
						if ((taskItem.StartDate == DateTime.MinValue ? false : taskItem.StartDate != DateTime.MaxValue))
						{
							rDOTaskItem.StartDate = taskItem.StartDate;
						}
						if ((taskItem.DueDate == DateTime.MinValue ? false : taskItem.DueDate != DateTime.MaxValue))
						{
							rDOTaskItem.DueDate = taskItem.DueDate;
						}
						rDOTaskItem.Status = (int)taskItem.Status;
						rDOTaskItem.StatusOnCompletionRecipients = taskItem.StatusOnCompletionRecipients;
						rDOTaskItem.StatusUpdateRecipients = taskItem.StatusUpdateRecipients;
						rDOTaskItem.TeamTask = taskItem.TeamTask;
						rDOTaskItem.TotalWork = taskItem.TotalWork;
						rDOTaskItem.Subject = taskItem.Subject;
						rDOTaskItem.To = taskItem.To;
						rDOTaskItem.UnRead = taskItem.UnRead;
						rDOTaskItem.VotingOptions = taskItem.VotingOptions;
						rDOTaskItem.VotingResponse = taskItem.VotingResponse;
						rDOTaskItem.Fields["http://schemas.microsoft.com/mapi/proptag/0x00260003"] = taskItem.Priority;
						// Each attachment is handled in its own try/finally: failures are logged
						// per attachment, and the RDO attachment COM reference is released and
						// nulled before the next index.
						if ((taskItem.Attachments == null ? false : taskItem.Attachments.Count > 0))
						{
							RDOAttachment rDOAttachment = null;
							for (int i = 0; i < taskItem.Attachments.Count; i++)
							{
								try
								{
									try
									{
										TORTEZA.SysMessagingItems.Attachment item = (TORTEZA.SysMessagingItems.Attachment)taskItem.Attachments[i];
										if (item != null)
										{
											// File-based path covers plain attachments and OLE
											// objects, including OLE objects flagged as embedded;
											// only embedded non-OLE attachments take the
											// MapToRDOEmbeddedAttachmentObject branch.
											if ((!item.IsEmbeded || item.IsOLEObject))
											{
												string mStrTempFolderPath = this.m_strTempFolderPath;
												if (item.FileName != null)
												{
													// Null, carriage-return and line-feed characters are
													// stripped from the source name before it is used to
													// build a path on disk.
													item.FileName = item.FileName.Replace("\0", "");
													item.FileName = item.FileName.Replace("\r", "");
													item.FileName = item.FileName.Replace("\n", "");
												}
												// Name fallback chain: FileName, then DisplayName,
												// then "Sys_Recovered" plus Extension, then bare
												// "Sys_Recovered". Example: null FileName, empty
												// DisplayName and Extension ".pdf" give
												// "Sys_Recovered.pdf".
												string strFileName = string.Empty;
												if (!string.IsNullOrEmpty(item.FileName))
												{
													strFileName = item.FileName;
												}
												else if (!string.IsNullOrEmpty(item.DisplayName))
												{
													strFileName = item.DisplayName;
												}
												else if (!string.IsNullOrEmpty(item.Extension))
												{
													strFileName = string.Concat("Sys_Recovered", item.Extension);
												}
												else
												{
													strFileName = "Sys_Recovered";
												}
												strFileName = removeInvalidChar(strFileName);
												// Each branch yields the same path: the temp folder,
												// the directory separator and the cleaned name.
												if (!string.IsNullOrEmpty(item.FileName))
												{
													mStrTempFolderPath = string.Concat(mStrTempFolderPath, Path.DirectorySeparatorChar, strFileName);
												}
												else if (!string.IsNullOrEmpty(item.DisplayName))
												{
													mStrTempFolderPath = string.Concat(mStrTempFolderPath, Path.DirectorySeparatorChar, strFileName);
												}
												else
												{
													mStrTempFolderPath = string.Concat(mStrTempFolderPath, Path.DirectorySeparatorChar, strFileName);
												}
												byte[] asArray = item.AsArray;
												// The attachment bytes are written to that temporary
												// file because the RDO Add call here takes a file
												// path; a file left by an earlier attachment with
												// the same name is overwritten.
												File.WriteAllBytes(mStrTempFolderPath, asArray);
												if (!item.IsOLEObject)
												{
													// Plain attachments use the loop index as the
													// position argument, while OLE objects below pass
													// their own recorded Position.
													rDOAttachment = rDOTaskItem.Attachments.Add(mStrTempFolderPath, rdoAttachmentType.olByValue, i, item.FileName);
												}
												else if (item.IsOLEObject)
												{
													rDOAttachment = rDOTaskItem.Attachments.Add(mStrTempFolderPath, rdoAttachmentType.olOLE, item.Position, item.FileName);
												}
												// The temporary copy is deleted once it has been
												// added, so the temp folder does not grow across
												// attachments.
												if (File.Exists(mStrTempFolderPath))
												{
													File.Delete(mStrTempFolderPath);
												}
											}
											else if (item.IsEmbeded)
											{
												object obj = rDOTaskItem;
												// The task is passed as object by ref along with the
												// attachment variable, so the helper can fill
												// rDOAttachment for the Save and the release that
												// follow.
												MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.taskitem", ref obj, ref rDOAttachment, item);
												obj = null;
											}
										}
										item = null;
										rDOAttachment.Save();
									}
									catch (Exception exception1)
									{
										RedemptionWriter.m_objLogFile.LogError("RedemptionWriter", methodBase, "While adding attachment :: ", exception1);
									}
								}
								finally
								{
									if (rDOAttachment != null)
									{
										Marshal.ReleaseComObject(rDOAttachment);
										rDOAttachment = null;
									}
								}
							}
						}
						// For recurring tasks the recurring flag property is written first; then
						// either a pattern is built from ObjectRecurrence or, when RecurrenceState
						// holds a raw value, that value is stored in a named property as is.
						if (taskItem.IsRecurring)
						{
							rDOTaskItem.Fields["http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/8126000B"] = taskItem.IsRecurring;
							if (string.IsNullOrEmpty(taskItem.RecurrenceState))
							{
								// The pattern object is obtained before checking ObjectRecurrence,
								// so a recurring task with no recurrence details keeps whatever
								// pattern GetRecurrencePattern returns.
								rDORecurrencePattern = rDOTaskItem.GetRecurrencePattern();
								TORTEZA.SysMessagingItems.Recurrence objectRecurrence = taskItem.ObjectRecurrence;
								if (taskItem.ObjectRecurrence != null)
								{
									// Each case returns early when its sub-object is null, leaving
									// the pattern untouched; recurrence types with no case also
									// leave it untouched.
									switch (taskItem.ObjectRecurrence.RecurrencePattern)
									{
										case TORTEZA.SysMessagingItems.RecType.Daily:
										{
											if (objectRecurrence.DailyRecurrence == null)
											{
												break;
											}
											rDORecurrencePattern.RecurrenceType = rdoRecurrenceType.olRecursDaily;
											if (objectRecurrence.DailyRecurrence.Interval > 0)
											{
												rDORecurrencePattern.Interval = objectRecurrence.DailyRecurrence.Interval;
											}
											// Occurrences are copied only when EndAfter is set and
											// the count is between 1 and 999. Example: 5 with
											// EndAfter true sets Occurrences to 5, while 1000 or 0
											// is skipped. The same rule appears in every case.
											if ((objectRecurrence.DailyRecurrence.Occurrence >= 1000 || objectRecurrence.DailyRecurrence.Occurrence <= 0 ? false : objectRecurrence.DailyRecurrence.EndAfter))
											{
												rDORecurrencePattern.Occurrences = objectRecurrence.DailyRecurrence.Occurrence;
											}
											if (objectRecurrence.DailyRecurrence.RegenerateNewTask)
											{
												rDORecurrencePattern.REgenerate = true;
											}
											// The start date is copied only when it differs from
											// both parsed fixed dates; the same comparison guards
											// RecurrenceEndDate and repeats in every case.
											if ((objectRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/4500 12:00:00 AM") && objectRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/0001 12:00:00 AM")))
											{
												rDORecurrencePattern.PatternStartDate = objectRecurrence.RecurrenceStartDate;
											}
											if (objectRecurrence.DailyRecurrence.EveryWeekDay)
											{
												// An every-weekday daily recurrence is written as a
												// fixed day-of-week mask.
												rDORecurrencePattern.DayOfWeekMask = 62;
											}
											rDORecurrencePattern.NoEndDate = objectRecurrence.DailyRecurrence.NoEndDate;
											// End-by settings sit in a try whose catch only
											// breaks, so a rejected end kind or end date is
											// dropped silently and the rest of the pattern stays.
											try
											{
												if (objectRecurrence.DailyRecurrence.EndBy)
												{
													rDORecurrencePattern.PatternEndKind = rdoRecurrenceEndKind.olByEndDate;
													if ((objectRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/4500 12:00:00 AM") && objectRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/0001 12:00:00 AM")))
													{
														rDORecurrencePattern.PatternEndDate = objectRecurrence.RecurrenceEndDate;
													}
												}
												break;
											}
											catch
											{
												break;
											}
										}
										case TORTEZA.SysMessagingItems.RecType.Weekly:
										{
											if (taskItem.ObjectRecurrence.WeeklyRecurrence == null)
											{
												break;
											}
											rDORecurrencePattern.RecurrenceType = rdoRecurrenceType.olRecursWeekly;
											if (objectRecurrence.WeeklyRecurrence.Interval > 0)
											{
												rDORecurrencePattern.Interval = objectRecurrence.WeeklyRecurrence.Interval;
											}
											if ((objectRecurrence.WeeklyRecurrence.Occurrence >= 1000 || objectRecurrence.WeeklyRecurrence.Occurrence <= 0 ? false : objectRecurrence.WeeklyRecurrence.EndAfter))
											{
												rDORecurrencePattern.Occurrences = objectRecurrence.WeeklyRecurrence.Occurrence;
											}
											if ((objectRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/4500 12:00:00 AM") && objectRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/0001 12:00:00 AM")))
											{
												rDORecurrencePattern.PatternStartDate = objectRecurrence.RecurrenceStartDate;
											}
											if (objectRecurrence.WeeklyRecurrence.RegenerateNewTask)
											{
												rDORecurrencePattern.REgenerate = true;
											}
											rDORecurrencePattern.NoEndDate = objectRecurrence.WeeklyRecurrence.NoEndDate;
											// The weekly day mask is copied only when it lies
											// between 1 and 127; 0 or anything above leaves the
											// default mask.
											if ((objectRecurrence.WeeklyRecurrence.WeekDaysInNumber > 0 && objectRecurrence.WeeklyRecurrence.WeekDaysInNumber < 128))
											{
												rDORecurrencePattern.DayOfWeekMask = objectRecurrence.WeeklyRecurrence.WeekDaysInNumber;
											}
											try
											{
												if (objectRecurrence.WeeklyRecurrence.EndBy)
												{
													rDORecurrencePattern.PatternEndKind = rdoRecurrenceEndKind.olByEndDate;
													if ((objectRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/4500 12:00:00 AM") && objectRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/0001 12:00:00 AM")))
													{
														rDORecurrencePattern.PatternEndDate = objectRecurrence.RecurrenceEndDate;
													}
												}
												break;
											}
											catch
											{
												break;
											}
										}
										case TORTEZA.SysMessagingItems.RecType.Monthly:
										{
											if (taskItem.ObjectRecurrence.MonthlyRecurrence == null)
											{
												break;
											}
											// The recurrence type depends on RecSubType; a subtype
											// that matches neither branch leaves the type unset
											// while interval, dates and masks are still applied.
											if (objectRecurrence.MonthlyRecurrence.RecSubType == TORTEZA.SysMessagingItems.RecSubType.MonthlyByDate)
											{
												rDORecurrencePattern.RecurrenceType = rdoRecurrenceType.olRecursMonthNth;
											}
											else if (objectRecurrence.MonthlyRecurrence.RecSubType == TORTEZA.SysMessagingItems.RecSubType.MonthlyByDay)
											{
												rDORecurrencePattern.RecurrenceType = rdoRecurrenceType.olRecursMonthly;
											}
											if (objectRecurrence.MonthlyRecurrence.Interval > 0)
											{
												rDORecurrencePattern.Interval = objectRecurrence.MonthlyRecurrence.Interval;
											}
											if ((objectRecurrence.MonthlyRecurrence.Occurrence >= 1000 || objectRecurrence.MonthlyRecurrence.Occurrence <= 0 ? false : objectRecurrence.MonthlyRecurrence.EndAfter))
											{
												rDORecurrencePattern.Occurrences = objectRecurrence.MonthlyRecurrence.Occurrence;
											}
											if ((objectRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/4500 12:00:00 AM") && objectRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/0001 12:00:00 AM")))
											{
												rDORecurrencePattern.PatternStartDate = objectRecurrence.RecurrenceStartDate;
											}
											if ((objectRecurrence.MonthlyRecurrence.WeekDaysInNumber > 0 && objectRecurrence.MonthlyRecurrence.WeekDaysInNumber < 128))
											{
												rDORecurrencePattern.DayOfWeekMask = objectRecurrence.MonthlyRecurrence.WeekDaysInNumber;
											}
											// The week instance is accepted only from 1 to 5;
											// other values leave Instance unset.
											if ((objectRecurrence.MonthlyRecurrence.Week > 0 && objectRecurrence.MonthlyRecurrence.Week < 6))
											{
												rDORecurrencePattern.Instance = objectRecurrence.MonthlyRecurrence.Week;
											}
											if (objectRecurrence.MonthlyRecurrence.RegenerateNewTask)
											{
												rDORecurrencePattern.REgenerate = true;
											}
											rDORecurrencePattern.NoEndDate = objectRecurrence.MonthlyRecurrence.NoEndDate;
											try
											{
												if (objectRecurrence.MonthlyRecurrence.EndBy)
												{
													rDORecurrencePattern.PatternEndKind = rdoRecurrenceEndKind.olByEndDate;
													if ((objectRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/4500 12:00:00 AM") && objectRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/0001 12:00:00 AM")))
													{
														rDORecurrencePattern.PatternEndDate = objectRecurrence.RecurrenceEndDate;
													}
												}
												break;
											}
											catch
											{
												break;
											}
										}
										case TORTEZA.SysMessagingItems.RecType.Yearly:
										{
											if (taskItem.ObjectRecurrence.YearlyRecurrence == null)
											{
												break;
											}
											// Instance and mask start at 0 and are filled by
											// setInstanceValue and setWeekDayValue from the yearly
											// week and weekday enums.
											int instance = 0;
											int dayOfWeekMask = 0;
											if (objectRecurrence.YearlyRecurrence.RecSubType == TORTEZA.SysMessagingItems.RecSubType.MonthlyByDate)
											{
												rDORecurrencePattern.RecurrenceType = rdoRecurrenceType.olRecursYearNth;
											}
											else if (objectRecurrence.YearlyRecurrence.RecSubType == TORTEZA.SysMessagingItems.RecSubType.MonthlyByDay)
											{
												rDORecurrencePattern.RecurrenceType = rdoRecurrenceType.olRecursYearly;
											}
											if ((objectRecurrence.YearlyRecurrence.Occurrence >= 1000 || objectRecurrence.YearlyRecurrence.Occurrence <= 0 ? false : objectRecurrence.YearlyRecurrence.EndAfter))
											{
												rDORecurrencePattern.Occurrences = objectRecurrence.YearlyRecurrence.Occurrence;
											}
											if ((objectRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/4500 12:00:00 AM") && objectRecurrence.RecurrenceStartDate != DateTime.Parse("1/1/0001 12:00:00 AM")))
											{
												rDORecurrencePattern.PatternStartDate = objectRecurrence.RecurrenceStartDate;
											}
											rDORecurrencePattern.NoEndDate = objectRecurrence.YearlyRecurrence.NoEndDate;
											if (objectRecurrence.YearlyRecurrence.RegenerateNewTask)
											{
												rDORecurrencePattern.REgenerate = true;
											}
											if (objectRecurrence.YearlyRecurrence.Interval > 0)
											{
												rDORecurrencePattern.Interval = objectRecurrence.YearlyRecurrence.Interval;
											}
											if (!string.IsNullOrEmpty(objectRecurrence.YearlyRecurrence.DayOfMonth))
											{
												// DayOfMonth is a string parsed with int.Parse; "12"
												// gives 12, but a non-numeric value throws, skips
												// the remaining yearly settings and is logged by the
												// catch around field copying before the task is
												// saved.
												rDORecurrencePattern.DayOfMonth = int.Parse(objectRecurrence.YearlyRecurrence.DayOfMonth);
											}
											setInstanceValue(ref instance, objectRecurrence.YearlyRecurrence.WeekEnum);
											if ((instance > 0 && instance < 6))
											{
												rDORecurrencePattern.Instance = instance;
											}
											setWeekDayValue(ref dayOfWeekMask, objectRecurrence.YearlyRecurrence.WeekDaysEnum);
											// Unlike the weekly and monthly cases, the yearly mask
											// is assigned without a range check, so 0 is written
											// if setWeekDayValue leaves it unchanged.
											rDORecurrencePattern.DayOfWeekMask = dayOfWeekMask;
											try
											{
												if (objectRecurrence.YearlyRecurrence.EndBy)
												{
													rDORecurrencePattern.PatternEndKind = rdoRecurrenceEndKind.olByEndDate;
													if ((objectRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/4500 12:00:00 AM") && objectRecurrence.RecurrenceEndDate != DateTime.Parse("1/1/0001 12:00:00 AM")))
													{
														rDORecurrencePattern.PatternEndDate = objectRecurrence.RecurrenceEndDate;
													}
												}
												break;
											}
											catch
											{
												break;
											}
										}
									}
								}
							}
							else
							{
								try
								{
									// Any failure while writing the raw recurrence state is
									// swallowed without logging, so the task is still saved
									// without that property.
									if (!string.IsNullOrEmpty(taskItem.RecurrenceState))
									{
										rDOTaskItem.Fields["http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/81160102"] = taskItem.RecurrenceState;
									}
								}
								catch (Exception)
								{
								}
							}
						}
					}
					catch (Exception exception3)
					{
						RedemptionWriter.m_objLogFile.LogError("RedemptionWriter", methodBase, string.Concat(" Exception :", exception3));
					}
					// Save is retried while DiskFullContinue is true. A disk-full MAPI error
					// raises RaiseOnExportDriveFull and tries again; any other error is logged and
					// ends the loop with false. If DiskFullContinue is already false, the task is
					// never saved and the result stays false.
					while (DiskFullContinue)
					{
						try
						{
							rDOTaskItem.Save();
							flag1 = true;
							break;
						}
						catch (Exception exception4)
						{
							if (!exception4.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
							{
								RedemptionWriter.m_objLogFile.LogError("RedemptionWriter", methodBase, exception4);
								flag1 = false;
								break;
							}
							else
							{
								RaiseOnExportDriveFull();
							}
							flag1 = false;
						}
					}
				}
				catch (Exception exception5)
				{
					// Errors outside the copy block, such as folder creation or item creation,
					// also raise the drive-full event when the message names the disk-full MAPI
					// error; the result is false either way.
					if (exception5.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
					{
						RaiseOnExportDriveFull();
					}
					flag1 = false;
					RedemptionWriter.m_objLogFile.LogError("RedemptionWriter", methodBase, string.Concat(" Exception :", exception5));
				}
			}
			finally
			{
				// The folder and task COM references are released in finally so they are freed on
				// success, failure and early exit alike.
				if (rDOFolder != null)
				{
					Marshal.ReleaseComObject(rDOFolder);
					rDOFolder = null;
				}
				if (rDOTaskItem != null)
				{
					Marshal.ReleaseComObject(rDOTaskItem);
					rDOTaskItem = null;
				}
				taskItem = null;
			}
			return flag1;
		}
	}
}
