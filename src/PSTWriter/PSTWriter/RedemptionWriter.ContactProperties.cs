/*
 * Copies a ContactItem from the messaging model onto a Redemption RDOContactItem supplied by the
 * caller, as one private step of the partial RedemptionWriter class. Plain fields are assigned
 * straight across. Dates, enum-like integers and bodies are filtered so that sentinel or
 * out-of-range values leave the target property untouched, and several values go into named MAPI
 * properties through the Fields indexer. Custom properties are then registered as typed user
 * properties. Attachments are staged as files under m_strTempFolderPath before being added as a
 * picture, or as a by-value, OLE or embedded attachment. Exceptions are caught inside the method
 * and mostly logged through m_objLogFile.
 */
using System;
using System.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysWriterCommon.Interfaces;
using TORTEZA.SysWriterCommon;
using Redemption;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Logger;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        #region Data Members
        #endregion Data Members

        #region private methods

        /// <summary>
        /// Fills f_objRDOContact from f_contactItem in place; the ref parameter is written through,
        /// not replaced. NoInlining makes the JIT keep this method in its own stack frame. The
        /// order is: body formats, scalar fields, named properties, the reminder block, custom user
        /// properties, then attachments. Everything is wrapped so that an exception is logged and
        /// returned from rather than thrown. Properties assigned before a failure stay on the RDO
        /// item, because nothing is rolled back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetContactProperties(ContactItem f_contactItem, ref RDOContactItem f_objRDOContact)
        {
            // Any exception not caught by an inner handler lands in the final catch, which logs
            // it. All assignments below the failing line are then skipped.
            try
            {
                // Null or empty bodies are skipped, so any body already on the target item is kept
                // rather than cleared.
                if (!String.IsNullOrEmpty(f_contactItem.Body))
                    f_objRDOContact.Body = f_contactItem.Body;
                if (!String.IsNullOrEmpty(f_contactItem.HTMLBody))
                    f_objRDOContact.HTMLBody = f_contactItem.HTMLBody;
                // RTF is copied only when Body is exactly null. An empty-string Body also skips
                // the plain body above, but it blocks the RTF copy here: Body "" with non-empty
                // RTFBody leaves both unset.
                if (!String.IsNullOrEmpty(f_contactItem.RTFBody) && f_contactItem.Body == null)
                    f_objRDOContact.RTFBody = f_contactItem.RTFBody;

                // From here, most scalar fields are copied unconditionally, including nulls and
                // empty strings. Only the guarded ones below filter their input.
                f_objRDOContact.AlternateRecipientAllowed = f_contactItem.AlternateRecipientAllowed;

                // DateTime.MinValue and DateTime.MaxValue are treated as "no date". The same
                // two-sided check guards the other date fields, so neither extreme is ever written
                // to the RDO item.
                if (f_contactItem.Anniversary != DateTime.MinValue && f_contactItem.Anniversary != DateTime.MaxValue)
                    f_objRDOContact.Anniversary = f_contactItem.Anniversary;

                f_objRDOContact.AssistantName = f_contactItem.AssistantName;
                f_objRDOContact.AssistantTelephoneNumber = f_contactItem.AssistantTelephoneNumber;
                f_objRDOContact.AutoForwarded = f_contactItem.AutoForwarded;
                f_objRDOContact.BCC = f_contactItem.BCC;
                f_objRDOContact.BillingInformation = f_contactItem.BillingInformation;

                if (f_contactItem.Birthday != DateTime.MinValue && f_contactItem.Birthday != DateTime.MaxValue)
                    f_objRDOContact.Birthday = f_contactItem.Birthday;

                f_objRDOContact.Business2TelephoneNumber = f_contactItem.Business2TelephoneNumber;
                f_objRDOContact.BusinessAddress = f_contactItem.BusinessAddress;
                f_objRDOContact.BusinessAddressCity = f_contactItem.BusinessAddressCity;
                f_objRDOContact.BusinessAddressCountry = f_contactItem.BusinessAddressCountry;
                f_objRDOContact.BusinessAddressPostalCode = f_contactItem.BusinessAddressPostalCode;
                f_objRDOContact.BusinessAddressPostOfficeBox = f_contactItem.BusinessAddressPostOfficeBox;
                f_objRDOContact.BusinessAddressState = f_contactItem.BusinessAddressState;
                f_objRDOContact.BusinessAddressStreet = f_contactItem.BusinessAddressStreet;
                f_objRDOContact.BusinessFaxNumber = f_contactItem.BusinessFaxNumber;
                f_objRDOContact.BusinessHomePage = f_contactItem.BusinessHomePage;
                f_objRDOContact.BusinessTelephoneNumber = f_contactItem.BusinessTelephoneNumber;
                f_objRDOContact.CallbackTelephoneNumber = f_contactItem.CallbackTelephoneNumber;
                f_objRDOContact.CarTelephoneNumber = f_contactItem.CarTelephoneNumber;
                // Categories gets its own try so that a failure is logged and the remaining fields
                // are still copied. Without this, the outer catch would abandon the whole contact.
                try
                {
                    f_objRDOContact.Categories = f_contactItem.Categories;
                }
                catch (Exception e)
                {
                    m_objLogFile.LogError("RedemptionWriter", "SetContactProperties", "error in setting categories", e);
                }
                f_objRDOContact.CC = f_contactItem.CC;
                f_objRDOContact.Children = f_contactItem.Children;
                // Companies is only written when it has text, so an empty source value does not
                // overwrite the target.
                if (!String.IsNullOrEmpty(f_contactItem.Companies))
                {
                    f_objRDOContact.Companies = f_contactItem.Companies;

                }
                if (!String.IsNullOrEmpty(f_contactItem.CompanyName))
                    f_objRDOContact.CompanyName = f_contactItem.CompanyName;

                f_objRDOContact.CompanyMainTelephoneNumber = f_contactItem.CompanyMainTelephoneNumber;
                f_objRDOContact.CompanyName = f_contactItem.CompanyName;
                f_objRDOContact.ComputerNetworkName = f_contactItem.ComputerNetworkName;
                f_objRDOContact.ContactAccount = f_contactItem.ContactAccount;
                f_objRDOContact.ConversationTopic = f_contactItem.ConversationTopic;
                f_objRDOContact.CustomerID = f_contactItem.CustomerID;

                // Same MinValue/MaxValue sentinel rule as Anniversary and Birthday.
                if (f_contactItem.DeferredDeliveryTime != DateTime.MaxValue && f_contactItem.DeferredDeliveryTime != DateTime.MinValue)
                    f_objRDOContact.DeferredDeliveryTime = f_contactItem.DeferredDeliveryTime;


                f_objRDOContact.DeleteAfterSubmit = f_contactItem.DeleteAfterSubmit;
                f_objRDOContact.Department = f_contactItem.Department;
                f_objRDOContact.DownloadPictures = f_contactItem.DownloadPictures;
                // When there is no primary e-mail address, the address description is written to a
                // named property through Fields instead of setting Email1Address.
                if (!String.IsNullOrEmpty(f_contactItem.Email1Address))
                    f_objRDOContact.Email1Address = f_contactItem.Email1Address;
                else
                    f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/8084001F"] = f_contactItem.Email1AddressDescription;


                // The first display name always goes through a named property. Email2 and Email3
                // use the typed properties that follow.
                f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062004-0000-0000-C000-000000000046}/8080001F"] = f_contactItem.Email1DisplayName;
                f_objRDOContact.Email2Address = f_contactItem.Email2Address;

                f_objRDOContact.Email2DisplayName = f_contactItem.Email2DisplayName;
                f_objRDOContact.Email3Address = f_contactItem.Email3Address;
                f_objRDOContact.Email3DisplayName = f_contactItem.Email3DisplayName;

                // Sets the expiry for any in-range date. A later step assigns ExpiryTime again, so
                // this value is not the final one.
                if (f_contactItem.ExpiryTime != DateTime.MaxValue && f_contactItem.ExpiryTime != DateTime.MinValue)
                    f_objRDOContact.ExpiryTime = f_contactItem.ExpiryTime;


                f_objRDOContact.FileAs = f_contactItem.FileAs;

                // Only 1 through 5 are cast to rdoFileUnderId. For example, 0 or 6 leaves the
                // target's FileUnderId as it was instead of casting an arbitrary integer.
                if (f_contactItem.FileUnderId > 0 && f_contactItem.FileUnderId < 6)
                    f_objRDOContact.FileUnderId = (rdoFileUnderId)f_contactItem.FileUnderId;

                f_objRDOContact.FirstName = f_contactItem.FirstName;

                if (f_contactItem.FlagDueBy != DateTime.MinValue && f_contactItem.FlagDueBy != DateTime.MaxValue)
                    f_objRDOContact.FlagDueBy = f_contactItem.FlagDueBy;

                f_objRDOContact.FlagIcon = f_contactItem.FlagIcon;
                f_objRDOContact.FlagRequest = f_contactItem.FlagRequest;

                // TaskState is stored in a named property addressed by schema URL, not through a
                // typed RDO member.
                f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/81010003"] = f_contactItem.TaskState;

                // TeamTask is written only when true. A false value never creates the named
                // property.
                if (f_contactItem.TeamTask == true)
                {
                    f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/8103000B"] = f_contactItem.TeamTask;

                }
                f_objRDOContact.FTPSite = f_contactItem.FTPSite;
                f_objRDOContact.FullName = f_contactItem.FullName;
                // Gender is cast directly with no range check, unlike FileUnderId, so any integer
                // reaches the enum.
                f_objRDOContact.Gender = (rdoGender)f_contactItem.Gender;
                f_objRDOContact.GovernmentIDNumber = f_contactItem.GovernmentIDNumber;
                f_objRDOContact.HidePaperClip = f_contactItem.HidePaperClip;
                f_objRDOContact.Hobby = f_contactItem.Hobby;
                f_objRDOContact.Home2TelephoneNumber = f_contactItem.Home2TelephoneNumber;
                f_objRDOContact.HomeAddress = f_contactItem.HomeAddress;
                f_objRDOContact.HomeAddressCity = f_contactItem.HomeAddressCity;
                f_objRDOContact.HomeAddressCountry = f_contactItem.HomeAddressCountry;
                f_objRDOContact.HomeAddressPostalCode = f_contactItem.HomeAddressPostalCode;
                f_objRDOContact.HomeAddressPostOfficeBox = f_contactItem.HomeAddressPostOfficeBox;
                f_objRDOContact.HomeAddressState = f_contactItem.HomeAddressState;
                f_objRDOContact.HomeAddressStreet = f_contactItem.HomeAddressStreet;
                f_objRDOContact.HomeFaxNumber = f_contactItem.HomeFaxNumber;
                f_objRDOContact.HomeTelephoneNumber = f_contactItem.HomeTelephoneNumber;
                f_objRDOContact.IMAddress = f_contactItem.IMAddress;

                // Importance is copied only in the range 0 to 2 inclusive. For example, -1 or 3 is
                // skipped and the RDO default stays.
                if (f_contactItem.Importance >= 0 && f_contactItem.Importance <= 2)
                    f_objRDOContact.Importance = f_contactItem.Importance;

                f_objRDOContact.Initials = f_contactItem.Initials;
                f_objRDOContact.InternetCodepage = f_contactItem.InternetCodepage;
                f_objRDOContact.InternetFreeBusyAddress = f_contactItem.InternetFreeBusyAddress;
                f_objRDOContact.ISDNNumber = f_contactItem.ISDNNumber;
                f_objRDOContact.JobTitle = f_contactItem.JobTitle;
                f_objRDOContact.Journal = f_contactItem.Journal;
                f_objRDOContact.Language = f_contactItem.Language;
                f_objRDOContact.LastName = f_contactItem.LastName;
                f_objRDOContact.MailingAddress = f_contactItem.MailingAddress;
                f_objRDOContact.MailingAddressCity = f_contactItem.MailingAddressCity;
                f_objRDOContact.MailingAddressCountry = f_contactItem.MailingAddressCountry;
                f_objRDOContact.MailingAddressPostalCode = f_contactItem.MailingAddressPostalCode;
                f_objRDOContact.MailingAddressPostOfficeBox = f_contactItem.MailingAddressPostOfficeBox;
                f_objRDOContact.MailingAddressState = f_contactItem.MailingAddressState;
                f_objRDOContact.MailingAddressStreet = f_contactItem.MailingAddressStreet;
                f_objRDOContact.ManagerName = f_contactItem.ManagerName;
                // MessageClass is forced to the contact class regardless of the source item, so
                // the stored item is always typed as a contact.
                f_objRDOContact.MessageClass = "IPM.Contact";
                f_objRDOContact.MiddleName = f_contactItem.MiddleName;
                f_objRDOContact.Mileage = f_contactItem.Mileage;
                f_objRDOContact.MobileTelephoneNumber = f_contactItem.MobileTelephoneNumber;
                f_objRDOContact.NetMeetingAlias = f_contactItem.NetMeetingAlias;
                f_objRDOContact.NetMeetingServer = f_contactItem.NetMeetingServer;
                f_objRDOContact.NickName = f_contactItem.NickName;
                f_objRDOContact.NoAging = f_contactItem.NoAging;
                f_objRDOContact.OfficeLocation = f_contactItem.OfficeLocation;
                f_objRDOContact.OrganizationalIDNumber = f_contactItem.OrganizationalIDNumber;
                f_objRDOContact.OriginatorDeliveryReportRequested = f_contactItem.OriginatorDeliveryReportRequested;
                f_objRDOContact.OtherAddress = f_contactItem.OtherAddress;
                f_objRDOContact.OtherAddressCity = f_contactItem.OtherAddressCity;
                f_objRDOContact.OtherAddressCountry = f_contactItem.OtherAddressCountry;
                f_objRDOContact.OtherAddressPostalCode = f_contactItem.OtherAddressPostalCode;
                f_objRDOContact.OtherAddressPostOfficeBox = f_contactItem.OtherAddressPostOfficeBox;
                f_objRDOContact.OtherAddressState = f_contactItem.OtherAddressState;
                f_objRDOContact.OtherAddressStreet = f_contactItem.OtherAddressStreet;
                f_objRDOContact.OtherFaxNumber = f_contactItem.OtherFaxNumber;
                f_objRDOContact.OtherTelephoneNumber = f_contactItem.OtherTelephoneNumber;
                f_objRDOContact.PagerNumber = f_contactItem.PagerNumber;
                f_objRDOContact.PersonalHomePage = f_contactItem.PersonalHomePage;
                f_objRDOContact.PrimaryTelephoneNumber = f_contactItem.PrimaryTelephoneNumber;
                f_objRDOContact.Profession = f_contactItem.Profession;
                f_objRDOContact.RadioTelephoneNumber = f_contactItem.RadioTelephoneNumber;
                f_objRDOContact.ReadReceiptRequested = f_contactItem.ReadReceiptRequested;
                f_objRDOContact.ReceivedByEntryID = f_contactItem.ReceivedByEntryID;
                f_objRDOContact.ReceivedByName = f_contactItem.ReceivedByName;
                f_objRDOContact.ReceivedOnBehalfOfEntryID = f_contactItem.ReceivedOnBehalfOfEntryID;
                f_objRDOContact.ReceivedOnBehalfOfName = f_contactItem.ReceivedOnBehalfOfName;

                // Same sentinel rule: a received time at either DateTime extreme is left unset.
                if (f_contactItem.ReceivedTime != DateTime.MinValue && f_contactItem.ReceivedTime != DateTime.MaxValue)
                    f_objRDOContact.ReceivedTime = f_contactItem.ReceivedTime;


                f_objRDOContact.RecipientReassignmentProhibited = f_contactItem.RecipientReassignmentProhibited;

                f_objRDOContact.FlagStatus = f_contactItem.FlagStatus;

                f_objRDOContact.ReferredBy = f_contactItem.ReferredBy;

                // Runs after the earlier ExpiryTime assignment, so for an in-range date the final
                // stored expiry is one day later. For example, 10 March becomes 11 March. The
                // check uses "> MinValue", which for DateTime is equivalent to "!= MinValue".
                if (f_contactItem.ExpiryTime > DateTime.MinValue && f_contactItem.ExpiryTime != DateTime.MaxValue)
                    f_objRDOContact.ExpiryTime = f_contactItem.ExpiryTime.AddDays(1);


                // The task start time is shifted forward by one day before being stored in its
                // named property. For example, a start of 1 April is written as 2 April.
                if (f_contactItem.TaskStartTime > DateTime.MinValue && f_contactItem.TaskStartTime != DateTime.MaxValue)
                    f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/81040040"] = f_contactItem.TaskStartTime.AddDays(1);

                // The linked-contacts string is written to a named property unconditionally, so a
                // null source value is passed straight to Fields.
                f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8586001F"] = f_contactItem.Contacts;

                // CreationTime is written through the DAV creation-date field whenever it is above
                // MinValue. Unlike the other dates, MaxValue is not excluded here.
                if (f_contactItem.CreationTime > DateTime.MinValue)
                    f_objRDOContact.Fields["DAV:creationdate"] = f_contactItem.CreationTime;

                // Reminder fields are copied only when the source has a reminder set. Otherwise
                // the target's reminder settings stay at their defaults. ReferredBy is assigned
                // again inside this block with the same value.
                if (f_contactItem.ReminderSet == true)
                {
                    f_objRDOContact.ReferredBy = f_contactItem.ReferredBy;
                    f_objRDOContact.ReminderOverrideDefault = f_contactItem.ReminderOverrideDefault;
                    f_objRDOContact.ReminderPlaySound = f_contactItem.ReminderPlaySound;
                    f_objRDOContact.ReminderSet = f_contactItem.ReminderSet;
                    f_objRDOContact.ReminderSoundFile = f_contactItem.ReminderSoundFile;

                    // Inside the reminder block the reminder time still follows the
                    // MinValue/MaxValue sentinel rule.
                    if (f_contactItem.ReminderTime != DateTime.MaxValue && f_contactItem.ReminderTime != DateTime.MinValue)
                        f_objRDOContact.ReminderTime = f_contactItem.ReminderTime;
                }

                // SelectedMailingAddress is cast to rdoMailingAddress without a range check.
                f_objRDOContact.SelectedMailingAddress = (rdoMailingAddress)f_contactItem.SelectedMailingAddress;
                f_objRDOContact.SenderEmailAddress = f_contactItem.SenderEmailAddress;
                f_objRDOContact.SenderEmailType = f_contactItem.SenderEmailType;
                f_objRDOContact.SenderEntryID = f_contactItem.SenderEntryID;
                f_objRDOContact.SenderName = f_contactItem.SenderName;
                f_objRDOContact.Sensitivity = f_contactItem.Sensitivity;
                f_objRDOContact.Sent = f_contactItem.Sent;

                if (f_contactItem.SentOn != DateTime.MaxValue && f_contactItem.SentOn != DateTime.MinValue)
                    f_objRDOContact.SentOn = f_contactItem.SentOn;

                f_objRDOContact.SentOnBehalfOfEmailAddress = f_contactItem.SentOnBehalfOfEmailAddress;
                f_objRDOContact.SentOnBehalfOfEmailType = f_contactItem.SentOnBehalfOfEmailType;
                f_objRDOContact.SentOnBehalfOfEntryID = f_contactItem.SentOnBehalfOfEntryID;
                f_objRDOContact.SentOnBehalfOfName = f_contactItem.SentOnBehalfOfName;
                f_objRDOContact.Spouse = f_contactItem.Spouse;
                f_objRDOContact.Subject = f_contactItem.Subject;
                f_objRDOContact.Suffix = f_contactItem.Suffix;
                f_objRDOContact.TelexNumber = f_contactItem.TelexNumber;
                f_objRDOContact.Title = f_contactItem.Title;
                f_objRDOContact.To = f_contactItem.To;
                f_objRDOContact.TTYTDDTelephoneNumber = f_contactItem.TTYTDDTelephoneNumber;
                f_objRDOContact.UnRead = f_contactItem.UnRead;
                f_objRDOContact.User1 = f_contactItem.User1;
                f_objRDOContact.User2 = f_contactItem.User2;
                f_objRDOContact.User3 = f_contactItem.User3;
                f_objRDOContact.User4 = f_contactItem.User4;
                f_objRDOContact.UserCertificate = f_contactItem.UserCertificate;
                f_objRDOContact.VotingOptions = f_contactItem.VotingOptions;
                f_objRDOContact.VotingResponse = f_contactItem.VotingResponse;
                f_objRDOContact.WebPage = f_contactItem.WebPage;
                f_objRDOContact.YomiCompanyName = f_contactItem.YomiCompanyName;
                f_objRDOContact.YomiFirstName = f_contactItem.YomiFirstName;
                f_objRDOContact.YomiLastName = f_contactItem.YomiLastName;

                // objUserProperty is shared across all iterations of the custom-property loop.
                // Each switch branch reassigns it before the value is set.
                RDOUserProperty objUserProperty;
                // Any exception while adding custom properties exits this block silently and
                // unlogged. The method then continues with attachments.
                try
                {

                    // The form description, the constant flag value and the page directive are
                    // written only when a custom-property table exists. A contact without custom
                    // properties gets none of these three named properties.
                    if (f_contactItem != null && f_contactItem.m_objCustomPropertiesHash != null)
                    {
                        f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/850F0102"] = f_contactItem.CustomFormDiscription;

                        f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85420003"] = 0x03000000;

                        f_objRDOContact.Fields["http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85130102"] = f_contactItem.PageDirective;
                        objUserProperty = null;

                        // Each non-empty key in the custom-property table becomes one user
                        // property on the contact. Empty or null names are skipped entirely.
                        foreach (string strCustomPropName in f_contactItem.m_objCustomPropertiesHash.Keys)
                        {
                            if (!String.IsNullOrEmpty(strCustomPropName))
                            {
                                // With a data-type map, each property gets a type chosen by its
                                // recorded type code. Without one, every property is added as
                                // keywords in the else branch.
                                if (f_contactItem.m_objCustomPropertiesDataType != null)
                                {
                                    int intCustomPropertyDataType = 0;
                                    // TryGetValue leaves the code at 0 when the name has no entry.
                                    // A missing name is then handled by whichever case equals 0,
                                    // or by the default branch.
                                    f_contactItem.m_objCustomPropertiesDataType.TryGetValue(strCustomPropName, out intCustomPropertyDataType);
                                    switch (intCustomPropertyDataType)
                                    {
                                        // Both integer codes map to a number property. Every
                                        // branch passes the same two trailing arguments, so only
                                        // the RDO property type differs between cases.
                                        case (int)eUserPropertyType.dtInt:
                                        case (int)eUserPropertyType.dtInt64:
                                            {
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strCustomPropName, rdoUserPropertyType.olNumber,
                                                   true, 8);
                                                break;
                                            }
                                        case (int)eUserPropertyType.dtDuration:
                                            {
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strCustomPropName, rdoUserPropertyType.olDuration,
                                                   true, 8);
                                                break;
                                            }
                                        // The long code maps to the integer type, while dtInt and
                                        // dtInt64 above map to number.
                                        case (int)eUserPropertyType.dtLong:
                                            {
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strCustomPropName, rdoUserPropertyType.olInteger,
                                                   true, 8);
                                                break;
                                            }
                                        case (int)eUserPropertyType.dtFloat:
                                            {
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strCustomPropName, rdoUserPropertyType.olNumber,
                                                   true, 8);
                                                break;
                                            }
                                        case (int)eUserPropertyType.dtCurrency:
                                            {
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strCustomPropName, rdoUserPropertyType.olCurrency,
                                                  true, 8);
                                                break;
                                            }
                                        case (int)eUserPropertyType.dtDateTime:
                                            {
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strCustomPropName, rdoUserPropertyType.olDateTime,
                                                  true, 8);
                                                break;
                                            }
                                        case (int)eUserPropertyType.dtString:
                                            {
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strCustomPropName, rdoUserPropertyType.olText,
                                                   true, 8);
                                                break;
                                            }
                                        case (int)eUserPropertyType.dtBoolean:
                                            {
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strCustomPropName, rdoUserPropertyType.olYesNo,
                                                   true, 8);
                                                break;
                                            }
                                        default:
                                            {
                                                // Unknown type codes become keywords when the name
                                                // contains "Keyword" (case-sensitive), and text
                                                // otherwise. For example, "ProjectKeywords" is added
                                                // as keywords and "Notes" as text.
                                                if (strCustomPropName.Contains("Keyword"))
                                                {
                                                    objUserProperty = f_objRDOContact.UserProperties.Add(strCustomPropName, rdoUserPropertyType.olKeywords,
                                                  true, 8);
                                                    break;
                                                }
                                                objUserProperty = f_objRDOContact.UserProperties.Add(strCustomPropName, rdoUserPropertyType.olText,
                                                  true, 8);
                                                break;
                                            }
                                    }
                                }
                                else
                                {
                                    // With no type map at all, every custom property is added as
                                    // keywords, whatever its name.
                                    objUserProperty = f_objRDOContact.UserProperties.Add(strCustomPropName, rdoUserPropertyType.olKeywords,
                                                  true, 8);
                                }
                                // A null value leaves the new user property without a value. A
                                // value whose ToString() is empty is stored as an empty string
                                // instead of the original object.
                                if (f_contactItem.m_objCustomPropertiesHash[strCustomPropName] != null)
                                {
                                    if (!String.IsNullOrEmpty(f_contactItem.m_objCustomPropertiesHash[strCustomPropName].ToString()))

                                        objUserProperty.Value = f_contactItem.m_objCustomPropertiesHash[strCustomPropName];
                                    else
                                        objUserProperty.Value = "";
                                }
                            }
                        }
                    }
                }
                catch (Exception objE)
                {
                }

                //Attachments
                {
                    // Attachments are processed in list order. Each one has its own try, so one
                    // failing attachment is logged and the rest are still added.
                    if (f_contactItem.Attachments != null && f_contactItem.Attachments.Count > 0)
                    {
                        // Declared outside the loop so the finally block can release whatever COM
                        // attachment the current iteration created.
                        RDOAttachment objRDOAttachment = null;
                        for (int count = 0; count < f_contactItem.Attachments.Count; count++)
                        {
                            try
                            {
                                TORTEZA.SysMessagingItems.Attachment objAttachment = (TORTEZA.SysMessagingItems.Attachment)f_contactItem.Attachments[count];
                                if (objAttachment != null)
                                {
                                    // Non-embedded attachments and OLE objects go through a
                                    // temporary file. Embedded items are handed to
                                    // MapToRDOEmbeddedAttachmentObject in the else branch.
                                    if (objAttachment.IsEmbeded == false || objAttachment.IsOLEObject)
                                    {
                                        string strFilePath = m_strTempFolderPath;
                                        string strFileName = string.Empty;
                                        // The file name falls back in order: FileName, then
                                        // DisplayName, then "Sys_Recovered" plus Extension, then
                                        // plain "Sys_Recovered". For example, no names and
                                        // Extension ".jpg" give "Sys_Recovered.jpg".
                                        if (!string.IsNullOrEmpty(objAttachment.FileName))
                                        {
                                            strFileName = objAttachment.FileName;

                                        }
                                        else if (!string.IsNullOrEmpty(objAttachment.DisplayName))
                                        {
                                            strFileName = objAttachment.DisplayName;
                                        }
                                        else if (!string.IsNullOrEmpty(objAttachment.Extension))
                                        {
                                            strFileName = "Sys_Recovered" + objAttachment.Extension;
                                        }
                                        else
                                        {
                                            strFileName = "Sys_Recovered";
                                        }
                                        // The chosen name passes through removeInvalidChar before
                                        // it is joined to the temp folder path.
                                        strFileName = removeInvalidChar(strFileName);
                                        // Each branch builds the same path: temp folder, directory
                                        // separator, cleaned name.
                                        if (!string.IsNullOrEmpty(objAttachment.FileName))
                                        {
                                            strFilePath = strFilePath + Path.DirectorySeparatorChar + strFileName;
                                        }
                                        else if (!string.IsNullOrEmpty(objAttachment.DisplayName))
                                        {
                                            strFilePath = strFilePath + Path.DirectorySeparatorChar + strFileName;
                                        }
                                        else
                                        {
                                            strFilePath = strFilePath + Path.DirectorySeparatorChar + strFileName;
                                        }

                                        // The attachment's bytes are taken as a single array and
                                        // written out whole to the staged path.
                                        Byte[] objByte = objAttachment.AsArray;

                                        try
                                        {
                                            // A failed write is logged and the attachment step
                                            // still goes ahead using the same path.
                                            File.WriteAllBytes(strFilePath, objByte);
                                        }
                                        catch (Exception e)
                                        {
                                            m_objLogFile.LogError("RedemptionWriter", "SetContactProperties", "Exception in write bytes", e);
                                        }

                                        // A contact photo is attached with AddPicture and does not
                                        // create an RDOAttachment. objRDOAttachment stays null, so
                                        // the Save below is skipped for it.
                                        if (objAttachment.AttachmentContactPhoto == true)
                                        {
                                            f_objRDOContact.AddPicture(strFilePath);
                                        }
                                        else
                                        {
                                            if (!objAttachment.IsOLEObject)
                                            {
                                                // Regular files are added by value at the loop
                                                // index, with the source FileName as the display
                                                // name. A name produced by the fallback chain is
                                                // used only for the staged file on disk.
                                                objRDOAttachment = f_objRDOContact.Attachments.Add(strFilePath, rdoAttachmentType.olByValue,
                                                    count, objAttachment.FileName);//Index
                                            }
                                            else if (objAttachment.IsOLEObject)
                                            {
                                                // OLE objects are placed at the attachment's own
                                                // Position rather than at the loop index.
                                                objRDOAttachment = f_objRDOContact.Attachments.Add(strFilePath, rdoAttachmentType.olOLE,
                                                        objAttachment.Position, objAttachment.FileName);
                                            }

                                        }
                                        // Only attachments created in this iteration are saved,
                                        // because the finally block resets objRDOAttachment to
                                        // null after each pass.
                                        if (objRDOAttachment != null)
                                        {
                                            objRDOAttachment.Save();
                                        }
                                    }
                                    else if (objAttachment.IsEmbeded == true)
                                    {
                                        // The contact is passed as object because the helper takes
                                        // a ref object. The type string tells the helper which
                                        // kind of parent item it is receiving.
                                        object objRDO = (object)f_objRDOContact;
                                        this.MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.contactitem",
                                            ref objRDO, ref objRDOAttachment, objAttachment);
                                        objRDO = null;
                                    }
                                }
                                objAttachment = null;
                            }
                            catch (Exception exException)
                            {
                                m_objLogFile.LogError("RedemptionWriter", "SetContactProperties", "While adding attachment :: ", exException);
                            }
                            finally
                            {
                                // Releases the COM attachment created in this iteration, including
                                // any set through the ref argument of the embedded-attachment
                                // helper. It then clears the variable so the next iteration starts
                                // from null.
                                if (objRDOAttachment != null)
                                {
                                    Marshal.ReleaseComObject(objRDOAttachment);
                                    objRDOAttachment = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception excp)
            {
                // Last-resort handler for the whole method. It logs the exception, and the
                // partially filled contact is returned to the caller unchanged from that point on.
                m_objLogFile.LogError("RedemptionWriter", "SetContactProperties", excp);
            }
        }
        #endregion private methods
    }
}
