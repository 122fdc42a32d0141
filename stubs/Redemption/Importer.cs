// Stand-in for Redemption (Outlook's COM library): RDOMail.Import of MIME (EML, parsed by MimeKit), iCalendar
// (first VEVENT, with its RRULE) and vCard files into an item's properties, recipients and attachments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using MimeKit;

namespace Redemption
{
    internal static class Importer
    {
        #region MIME
        internal static void ImportMime(RDOMail p_objMail, string p_strPath)
        {
            MimeMessage objMsg = MimeMessage.Load(p_strPath);
            ImportMime(p_objMail, objMsg);
        }

        private static void ImportMime(RDOMail p_objMail, MimeMessage p_objMsg)
        {
            p_objMail.Subject = p_objMsg.Subject;
            MailboxAddress objFrom = null;
            foreach (InternetAddress objAddr in p_objMsg.From)
                if (objAddr is MailboxAddress) { objFrom = (MailboxAddress)objAddr; break; }
            if (objFrom != null)
            {
                p_objMail.SenderName = string.IsNullOrEmpty(objFrom.Name) ? objFrom.Address : objFrom.Name;
                p_objMail.SenderEmailAddress = objFrom.Address;
                p_objMail.SenderEmailType = "SMTP";
            }
            p_objMail.To = AddRecipients(p_objMail, p_objMsg.To, 1);
            p_objMail.CC = AddRecipients(p_objMail, p_objMsg.Cc, 2);
            p_objMail.BCC = AddRecipients(p_objMail, p_objMsg.Bcc, 3);
            if (p_objMsg.Date != DateTimeOffset.MinValue)
            {
                p_objMail.SentOn = p_objMsg.Date.LocalDateTime;
                p_objMail.ReceivedTime = p_objMsg.Date.LocalDateTime;
            }
            if (p_objMsg.Importance == MessageImportance.High) p_objMail.Importance = 2;
            else if (p_objMsg.Importance == MessageImportance.Low) p_objMail.Importance = 0;
            else p_objMail.Importance = 1;
            if (!string.IsNullOrEmpty(p_objMsg.MessageId))
                p_objMail.set_Fields(0x1035001F, "<" + p_objMsg.MessageId + ">");
            if (p_objMsg.TextBody != null)
                p_objMail.Body = p_objMsg.TextBody;
            if (p_objMsg.HtmlBody != null)
            {
                p_objMail.HTMLBody = p_objMsg.HtmlBody;
                p_objMail.BodyFormat = 2;
            }
            else
                p_objMail.BodyFormat = 1;
            // MimeKit's Attachments lists only parts whose disposition marks them as attachments.
            // Inline parts, such as images the HTML body refers to, are therefore not carried over
            // here, while Redemption's MIME import keeps them as attachments of the item.
            foreach (MimeEntity objEntity in p_objMsg.Attachments)
            {
                if (objEntity is MessagePart)
                {
                    RDOMail objInner = new RDOMail();
                    ImportMime(objInner, ((MessagePart)objEntity).Message);
                    string strName = objEntity.ContentDisposition != null && objEntity.ContentDisposition.FileName != null ? objEntity.ContentDisposition.FileName : (objInner.Subject ?? "message") + ".eml";
                    p_objMail.Attachments.AddMessage(objInner, strName);
                }
                else if (objEntity is MimePart)
                {
                    MimePart objPart = (MimePart)objEntity;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        if (objPart.Content != null)
                            objPart.Content.DecodeTo(ms);
                        p_objMail.Attachments.AddData(objPart.FileName ?? "attachment", ms.ToArray());
                    }
                }
            }
            StringBuilder sbHeaders = new StringBuilder();
            foreach (Header objHeader in p_objMsg.Headers)
                sbHeaders.Append(objHeader.Field).Append(": ").Append(objHeader.Value).Append("\r\n");
            p_objMail.set_Fields(0x007D001F, sbHeaders.ToString());
        }

        private static string AddRecipients(RDOMail p_objMail, InternetAddressList p_lstAddr, int p_iType)
        {
            List<string> lstNames = new List<string>();
            foreach (MailboxAddress objAddr in p_lstAddr.Mailboxes)
            {
                RDORecipient objRecip = p_objMail.Recipients.Add(string.IsNullOrEmpty(objAddr.Name) ? objAddr.Address : objAddr.Name);
                objRecip.Address = objAddr.Address;
                objRecip.Type = p_iType;
                lstNames.Add(objRecip.Name);
            }
            return lstNames.Count == 0 ? null : string.Join("; ", lstNames.ToArray());
        }
        #endregion

        #region Content lines (iCalendar RFC 5545 / vCard RFC 6350)
        private class ContentLine
        {
            public string Name;
            public Dictionary<string, string> Params = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public string Value;

            public string Param(string p_strName)
            {
                string strValue;
                return Params.TryGetValue(p_strName, out strValue) ? strValue : null;
            }
        }

        private static List<ContentLine> ReadContentLines(string p_strPath)
        {
            List<string> lstUnfolded = new List<string>();
            foreach (string strRaw in File.ReadAllLines(p_strPath))
            {
                if ((strRaw.StartsWith(" ") || strRaw.StartsWith("\t")) && lstUnfolded.Count > 0)
                    lstUnfolded[lstUnfolded.Count - 1] += strRaw.Substring(1);
                else if (lstUnfolded.Count > 0 && lstUnfolded[lstUnfolded.Count - 1].EndsWith("=") && lstUnfolded[lstUnfolded.Count - 1].ToUpperInvariant().Contains("QUOTED-PRINTABLE"))
                    lstUnfolded[lstUnfolded.Count - 1] = lstUnfolded[lstUnfolded.Count - 1].Substring(0, lstUnfolded[lstUnfolded.Count - 1].Length - 1) + strRaw;
                else if (strRaw.Length > 0)
                    lstUnfolded.Add(strRaw);
            }
            List<ContentLine> lstLines = new List<ContentLine>();
            foreach (string strLine in lstUnfolded)
            {
                int iColon = -1;
                bool blnQuoted = false;
                for (int i = 0; i < strLine.Length; i++)
                {
                    if (strLine[i] == '"') blnQuoted = !blnQuoted;
                    else if (strLine[i] == ':' && !blnQuoted) { iColon = i; break; }
                }
                if (iColon < 0)
                    continue;
                ContentLine objLine = new ContentLine();
                string[] arrHead = strLine.Substring(0, iColon).Split(';');
                objLine.Name = arrHead[0].ToUpperInvariant();
                int iDot = objLine.Name.IndexOf('.');
                if (iDot >= 0)
                    objLine.Name = objLine.Name.Substring(iDot + 1); // vCard group prefix
                for (int i = 1; i < arrHead.Length; i++)
                {
                    int iEq = arrHead[i].IndexOf('=');
                    if (iEq > 0)
                        objLine.Params[arrHead[i].Substring(0, iEq)] = arrHead[i].Substring(iEq + 1).Trim('"');
                    else
                        objLine.Params["TYPE"] = (objLine.Param("TYPE") == null ? "" : objLine.Param("TYPE") + ",") + arrHead[i]; // vCard 2.1 bare types
                }
                objLine.Value = strLine.Substring(iColon + 1);
                if (string.Equals(objLine.Param("ENCODING"), "QUOTED-PRINTABLE", StringComparison.OrdinalIgnoreCase))
                    objLine.Value = DecodeQuotedPrintable(objLine.Value, objLine.Param("CHARSET"));
                lstLines.Add(objLine);
            }
            return lstLines;
        }

        private static string DecodeQuotedPrintable(string p_strValue, string p_strCharset)
        {
            List<byte> lstBytes = new List<byte>();
            for (int i = 0; i < p_strValue.Length; i++)
            {
                if (p_strValue[i] == '=' && i + 2 < p_strValue.Length && Uri.IsHexDigit(p_strValue[i + 1]) && Uri.IsHexDigit(p_strValue[i + 2]))
                {
                    lstBytes.Add(Convert.ToByte(p_strValue.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                    lstBytes.Add((byte)p_strValue[i]);
            }
            Encoding objEnc = Encoding.UTF8;
            try { if (!string.IsNullOrEmpty(p_strCharset)) objEnc = Encoding.GetEncoding(p_strCharset); } catch (Exception) { }
            return objEnc.GetString(lstBytes.ToArray());
        }

        /// <summary>TEXT value: \n, \, \; \\ unescaped.</summary>
        private static string Text(string p_strValue)
        {
            if (p_strValue == null)
                return null;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < p_strValue.Length; i++)
            {
                if (p_strValue[i] == '\\' && i + 1 < p_strValue.Length)
                {
                    char c = p_strValue[++i];
                    sb.Append(c == 'n' || c == 'N' ? '\n' : c);
                }
                else
                    sb.Append(p_strValue[i]);
            }
            return sb.ToString();
        }

        /// <summary>Splits a structured value on ';' (or ',') not escaped by '\'.</summary>
        private static string[] SplitValue(string p_strValue, char p_chSep)
        {
            List<string> lstParts = new List<string>();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < p_strValue.Length; i++)
            {
                if (p_strValue[i] == '\\' && i + 1 < p_strValue.Length) { sb.Append(p_strValue[i]).Append(p_strValue[++i]); }
                else if (p_strValue[i] == p_chSep) { lstParts.Add(Text(sb.ToString())); sb.Length = 0; }
                else sb.Append(p_strValue[i]);
            }
            lstParts.Add(Text(sb.ToString()));
            return lstParts.ToArray();
        }

        /// <summary>DATE or DATE-TIME, as local time (UTC "Z" and TZID converted; floating kept).</summary>
        private static DateTime ParseDate(ContentLine p_objLine, out bool p_blnDateOnly)
        {
            string strValue = p_objLine.Value.Trim();
            p_blnDateOnly = strValue.Length == 8 || string.Equals(p_objLine.Param("VALUE"), "DATE", StringComparison.OrdinalIgnoreCase);
            if (p_blnDateOnly)
                return DateTime.ParseExact(strValue.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture);
            bool blnUtc = strValue.EndsWith("Z");
            DateTime dt = DateTime.ParseExact(strValue.TrimEnd('Z').Replace("-", "").Replace(":", ""), new string[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd'T'HHmm" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
            if (blnUtc)
                return DateTime.SpecifyKind(dt, DateTimeKind.Utc).ToLocalTime();
            string strTz = p_objLine.Param("TZID");
            if (!string.IsNullOrEmpty(strTz))
            {
                try
                {
                    // Only the TZID name is looked up among this system's time zones, and the
                    // file's VTIMEZONE blocks are never read. A name the system does not know,
                    // such as an IANA zone id under .NET Framework on Windows, leaves the time
                    // unconverted, whereas Redemption takes the offsets from the VTIMEZONE.
                    TimeZoneInfo objTz = TimeZoneInfo.FindSystemTimeZoneById(strTz);
                    return TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(dt, DateTimeKind.Unspecified), objTz, TimeZoneInfo.Local);
                }
                catch (Exception)
                {
                    // a zone this system does not know: taken as local time
                }
            }
            return dt;
        }
        #endregion

        #region iCalendar
        internal static void ImportICalendar(RDOMail p_objItem, string p_strPath)
        {
            List<ContentLine> lstLines = ReadContentLines(p_strPath);
            int iStart = lstLines.FindIndex(l => l.Name == "BEGIN" && l.Value.Trim().ToUpperInvariant() == "VEVENT");
            // This failure, like the two vCard checks below, is a plain .NET exception that names
            // the MAPI error only in its message. Redemption is a COM library and reports failures
            // as HRESULTs through COM interop, so handlers that test the error code or catch COM
            // exceptions find nothing they expect here.
            if (iStart < 0)
                throw new FormatException("MAPI_E_INVALID_PARAMETER: no VEVENT in " + p_strPath);
            RDOAppointmentItem objAppt = p_objItem as RDOAppointmentItem;
            DateTime dtStart = DateTime.MinValue, dtEnd = DateTime.MinValue;
            bool blnAllDay = false;
            List<string> lstRequired = new List<string>(), lstOptional = new List<string>(), lstResources = new List<string>();
            int iDepth = 0;
            for (int i = iStart + 1; i < lstLines.Count; i++)
            {
                ContentLine objLine = lstLines[i];
                if (objLine.Name == "BEGIN") { iDepth++; continue; }
                if (objLine.Name == "END") { if (iDepth == 0) break; iDepth--; continue; }
                if (iDepth > 0)
                    continue; // VALARM and the like
                bool blnDateOnly;
                switch (objLine.Name)
                {
                    case "SUMMARY": p_objItem.Subject = Text(objLine.Value); break;
                    case "DESCRIPTION": p_objItem.Body = Text(objLine.Value); break;
                    case "CATEGORIES": p_objItem.Categories = string.Join(", ", SplitValue(objLine.Value, ',')); break;
                    case "CLASS": p_objItem.Sensitivity = objLine.Value.Trim().ToUpperInvariant() == "PRIVATE" ? 2 : objLine.Value.Trim().ToUpperInvariant() == "CONFIDENTIAL" ? 3 : 0; break;
                    case "DTSTART": dtStart = ParseDate(objLine, out blnDateOnly); blnAllDay = blnDateOnly; break;
                    case "DTEND": dtEnd = ParseDate(objLine, out blnDateOnly); break;
                    case "ORGANIZER":
                        p_objItem.SenderName = objLine.Param("CN") ?? MailTo(objLine.Value);
                        p_objItem.SenderEmailAddress = MailTo(objLine.Value);
                        p_objItem.SenderEmailType = "SMTP";
                        break;
                    case "ATTENDEE":
                        {
                            string strRole = (objLine.Param("ROLE") ?? "REQ-PARTICIPANT").ToUpperInvariant();
                            string strCuType = (objLine.Param("CUTYPE") ?? "").ToUpperInvariant();
                            RDORecipient objRecip = p_objItem.Recipients.Add(objLine.Param("CN") ?? MailTo(objLine.Value));
                            objRecip.Address = MailTo(objLine.Value);
                            objRecip.Type = strCuType == "RESOURCE" || strCuType == "ROOM" ? 3 : strRole == "OPT-PARTICIPANT" ? 2 : 1;
                            (objRecip.Type == 3 ? lstResources : objRecip.Type == 2 ? lstOptional : lstRequired).Add(objRecip.Name);
                        }
                        break;
                    case "UID": if (objAppt != null) objAppt.GlobalAppointmentID = objLine.Value.Trim(); break;
                    case "LOCATION": if (objAppt != null) objAppt.Location = Text(objLine.Value); break;
                    case "TRANSP": if (objAppt != null) objAppt.BusyStatus = objLine.Value.Trim().ToUpperInvariant() == "TRANSPARENT" ? rdoBusyStatus.olFree : rdoBusyStatus.olBusy; break;
                    case "RRULE": if (objAppt != null) ApplyRRule(objAppt.GetRecurrencePattern(), objLine.Value); break;
                }
            }
            if (objAppt == null)
                return;
            if (dtStart != DateTime.MinValue)
            {
                if (dtEnd == DateTime.MinValue)
                    dtEnd = blnAllDay ? dtStart.AddDays(1) : dtStart;
                objAppt.Start = dtStart;
                objAppt.End = dtEnd;
                objAppt.Duration = (int)(dtEnd - dtStart).TotalMinutes;
                objAppt.AllDayEvent = blnAllDay;
                if (objAppt.m_objRecurrence != null && RDOMail.IsUnsetDate(objAppt.m_objRecurrence.PatternStartDate))
                    objAppt.m_objRecurrence.PatternStartDate = dtStart.Date;
            }
            if (lstRequired.Count > 0) objAppt.To = string.Join("; ", lstRequired.ToArray());
            if (lstOptional.Count > 0) objAppt.OptionalAttendees = string.Join("; ", lstOptional.ToArray());
            if (lstResources.Count > 0) objAppt.Resources = string.Join("; ", lstResources.ToArray());
            if (p_objItem.Recipients.Count > 0) objAppt.MeetingStatus = rdoMeetingStatus.olMeeting;
        }

        private static string MailTo(string p_strValue)
        {
            string strValue = p_strValue.Trim();
            return strValue.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? strValue.Substring(7) : strValue;
        }

        private static void ApplyRRule(RDORecurrencePattern p_objPattern, string p_strRule)
        {
            string[] arrDays = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };
            Dictionary<string, string> dicParts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string strPart in p_strRule.Split(';'))
            {
                int iEq = strPart.IndexOf('=');
                if (iEq > 0)
                    dicParts[strPart.Substring(0, iEq).Trim()] = strPart.Substring(iEq + 1).Trim();
            }
            string strValue;
            bool blnByDayNth = false;
            int iMask = 0;
            if (dicParts.TryGetValue("BYDAY", out strValue))
            {
                foreach (string strDay in strValue.Split(','))
                {
                    string strCode = strDay.Length >= 2 ? strDay.Substring(strDay.Length - 2).ToUpperInvariant() : strDay;
                    int iDay = Array.IndexOf(arrDays, strCode);
                    if (iDay >= 0) iMask |= 1 << iDay;
                    if (strDay.Length > 2)
                    {
                        int iNth;
                        if (int.TryParse(strDay.Substring(0, strDay.Length - 2), out iNth))
                        {
                            blnByDayNth = true;
                            p_objPattern.Instance = iNth < 0 ? 5 : iNth;
                        }
                    }
                }
            }
            if (dicParts.TryGetValue("BYSETPOS", out strValue))
            {
                int iPos;
                if (int.TryParse(strValue.Split(',')[0], out iPos)) { blnByDayNth = true; p_objPattern.Instance = iPos < 0 ? 5 : iPos; }
            }
            string strFreq = dicParts.TryGetValue("FREQ", out strValue) ? strValue.ToUpperInvariant() : "DAILY";
            switch (strFreq)
            {
                case "WEEKLY": p_objPattern.RecurrenceType = rdoRecurrenceType.olRecursWeekly; break;
                case "MONTHLY": p_objPattern.RecurrenceType = blnByDayNth ? rdoRecurrenceType.olRecursMonthNth : rdoRecurrenceType.olRecursMonthly; break;
                case "YEARLY": p_objPattern.RecurrenceType = blnByDayNth ? rdoRecurrenceType.olRecursYearNth : rdoRecurrenceType.olRecursYearly; break;
                default: p_objPattern.RecurrenceType = rdoRecurrenceType.olRecursDaily; break;
            }
            if (iMask != 0) p_objPattern.DayOfWeekMask = iMask;
            int iNum;
            if (dicParts.TryGetValue("INTERVAL", out strValue) && int.TryParse(strValue, out iNum)) p_objPattern.Interval = iNum;
            if (dicParts.TryGetValue("BYMONTHDAY", out strValue) && int.TryParse(strValue.Split(',')[0], out iNum)) p_objPattern.DayOfMonth = iNum;
            if (dicParts.TryGetValue("BYMONTH", out strValue) && int.TryParse(strValue.Split(',')[0], out iNum)) p_objPattern.MonthOfYear = iNum;
            if (dicParts.TryGetValue("COUNT", out strValue) && int.TryParse(strValue, out iNum))
            {
                p_objPattern.Occurrences = iNum;
                p_objPattern.NoEndDate = false;
                p_objPattern.PatternEndKind = rdoRecurrenceEndKind.olByOccurrenceCount;
            }
            else if (dicParts.TryGetValue("UNTIL", out strValue))
            {
                bool blnDateOnly;
                ContentLine objUntil = new ContentLine { Name = "UNTIL", Value = strValue };
                p_objPattern.PatternEndDate = ParseDate(objUntil, out blnDateOnly);
                p_objPattern.NoEndDate = false;
                p_objPattern.PatternEndKind = rdoRecurrenceEndKind.olByEndDate;
            }
            else
            {
                p_objPattern.NoEndDate = true;
                p_objPattern.PatternEndKind = rdoRecurrenceEndKind.olByNoEndDate;
            }
        }
        #endregion

        #region vCard
        internal static void ImportVCard(RDOMail p_objItem, string p_strPath)
        {
            RDOContactItem objContact = p_objItem as RDOContactItem;
            if (objContact == null)
                throw new NotSupportedException("MAPI_E_INVALID_PARAMETER: a vCard imports into a contact");
            List<ContentLine> lstLines = ReadContentLines(p_strPath);
            if (!lstLines.Exists(l => l.Name == "BEGIN" && l.Value.Trim().ToUpperInvariant() == "VCARD"))
                throw new FormatException("MAPI_E_INVALID_PARAMETER: no VCARD in " + p_strPath);
            int iEmail = 0;
            foreach (ContentLine objLine in lstLines)
            {
                string strTypes = (objLine.Param("TYPE") ?? "").ToUpperInvariant();
                switch (objLine.Name)
                {
                    case "FN": objContact.FullName = Text(objLine.Value); objContact.Subject = objContact.FullName; break;
                    case "N":
                        {
                            string[] arrN = SplitValue(objLine.Value, ';');
                            objContact.LastName = arrN[0];
                            if (arrN.Length > 1) objContact.FirstName = arrN[1];
                            if (arrN.Length > 2 && arrN[2] != "") objContact.MiddleName = arrN[2];
                            if (arrN.Length > 3 && arrN[3] != "") objContact.Title = arrN[3];
                            if (arrN.Length > 4 && arrN[4] != "") objContact.Suffix = arrN[4];
                        }
                        break;
                    case "NICKNAME": objContact.NickName = Text(objLine.Value); break;
                    case "ORG":
                        {
                            string[] arrOrg = SplitValue(objLine.Value, ';');
                            objContact.CompanyName = arrOrg[0];
                            if (arrOrg.Length > 1 && arrOrg[1] != "") objContact.Department = arrOrg[1];
                        }
                        break;
                    case "TITLE": objContact.JobTitle = Text(objLine.Value); break;
                    case "ROLE": objContact.Profession = Text(objLine.Value); break;
                    case "NOTE": objContact.Body = Text(objLine.Value); break;
                    case "URL": if (strTypes.Contains("HOME")) objContact.PersonalHomePage = Text(objLine.Value); else objContact.BusinessHomePage = Text(objLine.Value); break;
                    case "CATEGORIES": objContact.Categories = string.Join(", ", SplitValue(objLine.Value, ',')); break;
                    case "BDAY": objContact.Birthday = ParseVCardDate(objLine.Value); break;
                    case "ANNIVERSARY": objContact.Anniversary = ParseVCardDate(objLine.Value); break;
                    case "X-MS-ANNIVERSARY": objContact.Anniversary = ParseVCardDate(objLine.Value); break;
                    case "X-MS-SPOUSE": objContact.Spouse = objLine.Param("N") ?? Text(objLine.Value); break;
                    case "X-MS-MANAGER": objContact.ManagerName = objLine.Param("N") ?? Text(objLine.Value); break;
                    case "X-MS-ASSISTANT": objContact.AssistantName = objLine.Param("N") ?? Text(objLine.Value); break;
                    case "EMAIL":
                        iEmail++;
                        if (iEmail == 1) { objContact.Email1Address = Text(objLine.Value); objContact.Email1AddressType = "SMTP"; }
                        else if (iEmail == 2) { objContact.Email2Address = Text(objLine.Value); objContact.Email2AddressType = "SMTP"; }
                        else if (iEmail == 3) { objContact.Email3Address = Text(objLine.Value); objContact.Email3AddressType = "SMTP"; }
                        break;
                    case "TEL":
                        {
                            string strNo = Text(objLine.Value);
                            if (strTypes.Contains("CELL")) objContact.MobileTelephoneNumber = strNo;
                            else if (strTypes.Contains("FAX")) { if (strTypes.Contains("HOME")) objContact.HomeFaxNumber = strNo; else objContact.BusinessFaxNumber = strNo; }
                            else if (strTypes.Contains("PAGER")) objContact.PagerNumber = strNo;
                            else if (strTypes.Contains("CAR")) objContact.CarTelephoneNumber = strNo;
                            else if (strTypes.Contains("ISDN")) objContact.ISDNNumber = strNo;
                            else if (strTypes.Contains("HOME")) objContact.HomeTelephoneNumber = strNo;
                            else if (strTypes.Contains("WORK")) objContact.BusinessTelephoneNumber = strNo;
                            else objContact.PrimaryTelephoneNumber = strNo;
                        }
                        break;
                    case "ADR":
                        {
                            string[] arrAdr = SplitValue(objLine.Value, ';');
                            string[] arrFull = new string[7];
                            Array.Copy(arrAdr, arrFull, Math.Min(7, arrAdr.Length));
                            string strStreet = string.Join("\n", Array.FindAll(new string[] { arrFull[1], arrFull[2] }, s => !string.IsNullOrEmpty(s)));
                            string strAll = string.Join("\n", Array.FindAll(new string[] { strStreet, arrFull[3], arrFull[4], arrFull[5], arrFull[6] }, s => !string.IsNullOrEmpty(s)));
                            if (strTypes.Contains("HOME"))
                            {
                                objContact.HomeAddressPostOfficeBox = arrFull[0]; objContact.HomeAddressStreet = strStreet; objContact.HomeAddressCity = arrFull[3];
                                objContact.HomeAddressState = arrFull[4]; objContact.HomeAddressPostalCode = arrFull[5]; objContact.HomeAddressCountry = arrFull[6]; objContact.HomeAddress = strAll;
                            }
                            else if (strTypes.Contains("WORK"))
                            {
                                objContact.BusinessAddressPostOfficeBox = arrFull[0]; objContact.BusinessAddressStreet = strStreet; objContact.BusinessAddressCity = arrFull[3];
                                objContact.BusinessAddressState = arrFull[4]; objContact.BusinessAddressPostalCode = arrFull[5]; objContact.BusinessAddressCountry = arrFull[6]; objContact.BusinessAddress = strAll;
                            }
                            else
                            {
                                objContact.OtherAddressPostOfficeBox = arrFull[0]; objContact.OtherAddressStreet = strStreet; objContact.OtherAddressCity = arrFull[3];
                                objContact.OtherAddressState = arrFull[4]; objContact.OtherAddressPostalCode = arrFull[5]; objContact.OtherAddressCountry = arrFull[6]; objContact.OtherAddress = strAll;
                            }
                        }
                        break;
                }
            }
            if (string.IsNullOrEmpty(objContact.Subject) && !string.IsNullOrEmpty(objContact.FullName))
                objContact.Subject = objContact.FullName;
        }

        private static DateTime ParseVCardDate(string p_strValue)
        {
            string strValue = p_strValue.Trim();
            DateTime dt;
            if (DateTime.TryParseExact(strValue.Length >= 8 ? strValue.Replace("-", "").Substring(0, 8) : strValue, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                return dt;
            return DateTime.TryParse(strValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) ? dt : DateTime.MinValue;
        }
        #endregion
    }
}
