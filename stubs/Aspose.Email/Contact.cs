// Stand-in for Aspose.Email.Mapi's contact and distribution list classes (Aspose.Email is paid and not used
// here). Only the members MSGManagerForAspose.cs calls; the .msg files are written by MsgKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MsgKit.Enums;

namespace Aspose.Email.Mapi
{
    public enum ContactSaveFormat { VCard = 0, VCard3 = 1, Msg = 2 }

    public enum MapiContactGender { Unspecified = 0, Female = 1, Male = 2 }

    public enum MapiContactPhotoImageFormat { Undefined = 0, Jpeg = 1, Bmp = 2, Gif = 3, Tiff = 4, Wmf = 5, Png = 6 }

    public class MapiContactNamePropertySet
    {
        public string DisplayName { get; set; }
        public string DisplayNamePrefix { get; set; }
        public string Generation { get; set; }
        public string GivenName { get; set; }
        public string Initials { get; set; }
        public string MiddleName { get; set; }
        public string Nickname { get; set; }
        public string Surname { get; set; }
        public string FileUnder { get; set; }
        public uint FileUnderID { get; set; }
    }

    public class MapiContactProfessionalPropertySet
    {
        public string OfficeLocation { get; set; }
        public string Assistant { get; set; }
        public string CompanyName { get; set; }
        public string DepartmentName { get; set; }
        public string ManagerName { get; set; }
        public string Profession { get; set; }
        public string Title { get; set; }
    }

    public class MapiContactTelephonePropertySet
    {
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string PagerTelephoneNumber { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string RadioTelephoneNumber { get; set; }
        public string TelexNumber { get; set; }
        public string TtyTddPhoneNumber { get; set; }
        public string IsdnNumber { get; set; }
    }

    public class MapiContactPhysicalAddress
    {
        public string Address { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public string PostalCode { get; set; }
        public string PostOfficeBox { get; set; }
        public string StateOrProvince { get; set; }
        public string Street { get; set; }
    }

    public class MapiContactPhysicalAddressPropertySet
    {
        public MapiContactPhysicalAddress HomeAddress { get; set; }
        public MapiContactPhysicalAddress WorkAddress { get; set; }
        public MapiContactPhysicalAddress OtherAddress { get; set; }
    }

    public class MapiContactElectronicAddress
    {
        public string EmailAddress { get; set; }
        public string AddressType { get; set; }
        public string DisplayName { get; set; }
        public string FaxNumber { get; set; }
    }

    public class MapiContactElectronicAddressPropertySet
    {
        public MapiContactElectronicAddressPropertySet()
        {
            Email1 = new MapiContactElectronicAddress();
            Email2 = new MapiContactElectronicAddress();
            Email3 = new MapiContactElectronicAddress();
            DefaultEmailAddress = new MapiContactElectronicAddress();
            BusinessFax = new MapiContactElectronicAddress();
            HomeFax = new MapiContactElectronicAddress();
        }

        public MapiContactElectronicAddress Email1 { get; set; }
        public MapiContactElectronicAddress Email2 { get; set; }
        public MapiContactElectronicAddress Email3 { get; set; }
        public MapiContactElectronicAddress DefaultEmailAddress { get; set; }
        public MapiContactElectronicAddress BusinessFax { get; set; }
        public MapiContactElectronicAddress HomeFax { get; set; }
    }

    public class MapiContactPersonalInfoPropertySet
    {
        public string Account { get; set; }
        public string InstantMessagingAddress { get; set; }
        public string FreeBusyLocation { get; set; }
        public string FtpSite { get; set; }
        public string BusinessHomePage { get; set; }
        public string ComputerNetworkName { get; set; }
        public string CustomerId { get; set; }
        public MapiContactGender Gender { get; set; }
        public string GovernmentIdNumber { get; set; }
        public string Hobbies { get; set; }
        public string Html { get; set; }
        public string Language { get; set; }
        public string Location { get; set; }
        public string Notes { get; set; }
        public string OrganizationalIdNumber { get; set; }
        public string PersonalHomePage { get; set; }
        public string ReferredByName { get; set; }
        public string SpouseName { get; set; }
    }

    public class MapiContactEventPropertySet
    {
        public DateTime Birthday { get; set; }
        public DateTime WeddingAnniversary { get; set; }
    }

    public class MapiContactOtherPropertySet
    {
        public string UserField1 { get; set; }
        public string UserField2 { get; set; }
        public string UserField3 { get; set; }
        public string UserField4 { get; set; }
        public bool Private { get; set; }
    }

    public class MapiContactPhoto
    {
        public MapiContactPhoto(byte[] data, MapiContactPhotoImageFormat format)
        {
            Data = data;
            Format = format;
        }

        public byte[] Data { get; private set; }
        public MapiContactPhotoImageFormat Format { get; private set; }
    }

    public class MapiAttachmentCollection
    {
        internal readonly List<KeyValuePair<string, byte[]>> Items = new List<KeyValuePair<string, byte[]>>();

        public void Add(string name, byte[] data)
        {
            Items.Add(new KeyValuePair<string, byte[]>(name, data ?? new byte[0]));
        }

        public int Count { get { return Items.Count; } }
    }

    /// <summary>An Outlook contact, saved as an IPM.Contact .msg file by MsgKit.</summary>
    public class MapiContact : IDisposable
    {
        public MapiContact()
        {
            NameInfo = new MapiContactNamePropertySet();
            ProfessionalInfo = new MapiContactProfessionalPropertySet();
            Telephones = new MapiContactTelephonePropertySet();
            PhysicalAddresses = new MapiContactPhysicalAddressPropertySet();
            ElectronicAddresses = new MapiContactElectronicAddressPropertySet();
            PersonalInfo = new MapiContactPersonalInfoPropertySet();
            Events = new MapiContactEventPropertySet();
            OtherFields = new MapiContactOtherPropertySet();
            Attachments = new MapiAttachmentCollection();
        }

        public MapiContactNamePropertySet NameInfo { get; set; }
        public MapiContactProfessionalPropertySet ProfessionalInfo { get; set; }
        public MapiContactTelephonePropertySet Telephones { get; set; }
        public MapiContactPhysicalAddressPropertySet PhysicalAddresses { get; set; }
        public MapiContactElectronicAddressPropertySet ElectronicAddresses { get; set; }
        public MapiContactPersonalInfoPropertySet PersonalInfo { get; set; }
        public MapiContactEventPropertySet Events { get; set; }
        public MapiContactOtherPropertySet OtherFields { get; set; }
        public MapiContactPhoto Photo { get; set; }
        public MapiAttachmentCollection Attachments { get; private set; }
        public string[] Categories { get; set; }

        /// <summary>Saves the contact; only the Msg format is written here.</summary>
        public void Save(string fileName, ContactSaveFormat format)
        {
            // Any format other than Msg throws NotSupportedException here. Aspose.Email's
            // MapiContact.Save also writes vCard files.
            if (format != ContactSaveFormat.Msg)
                throw new NotSupportedException("Only ContactSaveFormat.Msg is written by this stand-in.");
            // This stub never writes NameInfo's DisplayNamePrefix or FileUnderID. Aspose.Email
            // stores both with the contact.
            MapiContactNamePropertySet objName = NameInfo ?? new MapiContactNamePropertySet();
            string strSubject = !string.IsNullOrEmpty(objName.DisplayName) ? objName.DisplayName : (objName.FileUnder ?? "");
            List<Stream> lstStreams = new List<Stream>();
            using (MsgKit.Contact objContact = new MsgKit.Contact(new MsgKit.Sender("", "", AddressType.Smtp, MessageFormat.TextAndHtml, false, false), strSubject, false, false))
            {
                objContact.GivenName = objName.GivenName;
                objContact.SurName = objName.Surname;
                objContact.MiddleName = objName.MiddleName;
                objContact.NickName = objName.Nickname;
                objContact.Initials = objName.Initials;
                objContact.Generation = objName.Generation;
                objContact.FileUnder = objName.FileUnder;
                if (!string.IsNullOrEmpty(objName.DisplayName))
                    objContact.AddProperty(MsgKit.PropertyTags.PR_DISPLAY_NAME_W, objName.DisplayName, PropertyFlags.PROPATTR_READABLE);

                MapiContactProfessionalPropertySet objWork = ProfessionalInfo ?? new MapiContactProfessionalPropertySet();
                objContact.Title = objWork.Title;
                objContact.DepartmentName = objWork.DepartmentName;
                objContact.ManagerName = objWork.ManagerName;
                objContact.OfficeLocation = objWork.OfficeLocation;
                objContact.Profession = objWork.Profession;
                if (!string.IsNullOrEmpty(objWork.CompanyName))
                    objContact.AddProperty(MsgKit.PropertyTags.PR_COMPANY_NAME_W, objWork.CompanyName, PropertyFlags.PROPATTR_READABLE);

                MapiContactTelephonePropertySet objPhones = Telephones ?? new MapiContactTelephonePropertySet();
                objContact.MobileTelephoneNumber = objPhones.MobileTelephoneNumber;
                objContact.CarTelePhoneNumber = objPhones.CarTelephoneNumber;
                objContact.CallBackTelePhoneNumber = objPhones.CallbackTelephoneNumber;
                objContact.PagerTelephoneNumber = objPhones.PagerTelephoneNumber;
                objContact.PrimaryTelephoneNumber = objPhones.PrimaryTelephoneNumber;
                objContact.RadioTelephoneNumber = objPhones.RadioTelephoneNumber;
                objContact.TelexNumber = objPhones.TelexNumber;
                objContact.TTYTDDPhoneNumber = objPhones.TtyTddPhoneNumber;
                objContact.ISDNNumber = objPhones.IsdnNumber;
                objContact.Assistant = new MsgKit.ContactAssistant { Name = objWork.Assistant, TelephoneNumber = objPhones.AssistantTelephoneNumber };
                objContact.CompanyMain = new MsgKit.ContactCompanyMain { Name = objWork.CompanyName, TelephoneNumber = objPhones.CompanyMainTelephoneNumber };

                MapiContactPhysicalAddressPropertySet objAddresses = PhysicalAddresses ?? new MapiContactPhysicalAddressPropertySet();
                MapiContactElectronicAddressPropertySet objElectronic = ElectronicAddresses ?? new MapiContactElectronicAddressPropertySet();
                MapiContactPhysicalAddress objHomeAddress = objAddresses.HomeAddress ?? new MapiContactPhysicalAddress();
                objContact.Home = new MsgKit.ContactHome
                {
                    Address = objHomeAddress.Address, City = objHomeAddress.City, Country = objHomeAddress.Country,
                    PostalCode = objHomeAddress.PostalCode, State = objHomeAddress.StateOrProvince, Street = objHomeAddress.Street,
                    TelephoneNumber = objPhones.HomeTelephoneNumber, TelephoneNumber2 = objPhones.Home2TelephoneNumber,
                    FaxNumber = objElectronic.HomeFax != null ? objElectronic.HomeFax.FaxNumber : null
                };
                MapiContactPhysicalAddress objWorkAddress = objAddresses.WorkAddress ?? new MapiContactPhysicalAddress();
                objContact.Work = new MsgKit.ContactWork
                {
                    Address = objWorkAddress.Address, City = objWorkAddress.City, Country = objWorkAddress.Country, CountryCode = objWorkAddress.CountryCode,
                    PostalCode = objWorkAddress.PostalCode, PostOfficeBox = objWorkAddress.PostOfficeBox, Street = objWorkAddress.Street,
                    TelephoneNumber = objPhones.BusinessTelephoneNumber
                };
                objContact.Business = new MsgKit.ContactBusiness
                {
                    Address = objWorkAddress.Address, City = objWorkAddress.City, Country = objWorkAddress.Country,
                    PostalCode = objWorkAddress.PostalCode, State = objWorkAddress.StateOrProvince, Street = objWorkAddress.Street,
                    TelephoneNumber = objPhones.BusinessTelephoneNumber, HomePage = PersonalInfo != null ? PersonalInfo.BusinessHomePage : null,
                    FaxNumber = objElectronic.BusinessFax != null ? objElectronic.BusinessFax.FaxNumber : null
                };
                if (!string.IsNullOrEmpty(objPhones.Business2TelephoneNumber))
                    objContact.AddProperty(MsgKit.PropertyTags.PR_BUSINESS2_TELEPHONE_NUMBER_W, objPhones.Business2TelephoneNumber, PropertyFlags.PROPATTR_READABLE);
                MapiContactPhysicalAddress objOtherAddress = objAddresses.OtherAddress ?? new MapiContactPhysicalAddress();
                objContact.Other = new MsgKit.ContactOther
                {
                    Address = objOtherAddress.Address, City = objOtherAddress.City, Country = objOtherAddress.Country,
                    PostalCode = objOtherAddress.PostalCode, State = objOtherAddress.StateOrProvince, Street = objOtherAddress.Street,
                    TelephoneNumber = objPhones.OtherTelephoneNumber
                };

                objContact.Email1 = ToAddress(objElectronic.Email1);
                objContact.Email2 = ToAddress(objElectronic.Email2);
                objContact.Email3 = ToAddress(objElectronic.Email3);

                // Account, FreeBusyLocation, FtpSite, ComputerNetworkName, CustomerId, Gender,
                // GovernmentIdNumber, Hobbies, OrganizationalIdNumber and ReferredByName are never
                // copied to the MsgKit contact, so they are lost on save. Aspose.Email writes each
                // of these contact properties that is set into the .msg.
                MapiContactPersonalInfoPropertySet objPersonal = PersonalInfo ?? new MapiContactPersonalInfoPropertySet();
                objContact.InstantMessagingAddress = objPersonal.InstantMessagingAddress;
                objContact.PersonalHomePage = objPersonal.PersonalHomePage;
                objContact.SpouseName = objPersonal.SpouseName;
                objContact.Language = objPersonal.Language;
                objContact.Location = objPersonal.Location;
                objContact.BodyText = objPersonal.Notes;
                objContact.BodyHtml = objPersonal.Html;

                MapiContactEventPropertySet objEvents = Events ?? new MapiContactEventPropertySet();
                if (objEvents.Birthday != DateTime.MinValue) objContact.BirthDay = objEvents.Birthday;
                if (objEvents.WeddingAnniversary != DateTime.MinValue) objContact.WeddingAnniversary = objEvents.WeddingAnniversary;
                // Only Private is taken from OtherFields, and UserField1 to UserField4 are
                // dropped. Aspose.Email saves the user fields with the contact.
                if (OtherFields != null) objContact.Private = OtherFields.Private;
                if (Photo != null && Photo.Data != null) objContact.ContactPicture = Photo.Data;
                if (Categories != null && Categories.Length > 0)
                    objContact.AddProperty(MsgKit.NamedPropertyTags.PidNameKeywords, Categories);

                foreach (KeyValuePair<string, byte[]> objAttachment in Attachments.Items)
                {
                    MemoryStream objData = new MemoryStream(objAttachment.Value);
                    lstStreams.Add(objData);
                    objContact.Attachments.Add(objData, objAttachment.Key, -1, false, null);
                }

                using (MemoryStream objOut = new MemoryStream())
                {
                    objContact.Save(objOut);
                    File.WriteAllBytes(fileName, objOut.ToArray());
                }
            }
            foreach (Stream objStream in lstStreams)
                objStream.Dispose();
        }

        private static MsgKit.Address ToAddress(MapiContactElectronicAddress p_objAddress)
        {
            if (p_objAddress == null || string.IsNullOrEmpty(p_objAddress.EmailAddress))
                return null;
            return new MsgKit.Address(p_objAddress.EmailAddress, p_objAddress.DisplayName ?? p_objAddress.EmailAddress, AddressType.Smtp);
        }

        public void Dispose()
        {
        }
    }

    public class MapiDistributionListMember
    {
        public MapiDistributionListMember(string displayName, string emailAddress)
        {
            DisplayName = displayName;
            EmailAddress = emailAddress;
            AddressType = "SMTP";
        }

        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
        public string AddressType { get; set; }
        public byte[] EntryId { get; set; }
    }

    public class MapiDistributionListMemberCollection : List<MapiDistributionListMember>
    {
    }

    /// <summary>
    /// A contact group. Saved by MsgKit as a message whose subject is the group's name, whose recipients are the
    /// members and whose body lists them (MsgKit writes no IPM.DistList member stream).
    /// </summary>
    public class MapiDistributionList
    {
        public MapiDistributionList()
        {
            Members = new MapiDistributionListMemberCollection();
        }

        public MapiDistributionList(string displayName, MapiDistributionListMemberCollection members)
        {
            DisplayName = displayName;
            Members = members ?? new MapiDistributionListMemberCollection();
        }

        public string DisplayName { get; set; }
        public MapiDistributionListMemberCollection Members { get; private set; }

        /// <summary>
        /// Aspose.Email saves a MapiDistributionList as an IPM.DistList item that carries its
        /// member list. This stub writes an ordinary email instead, and it throws
        /// InvalidOperationException when DisplayName is null or empty.
        /// </summary>
        public void Save(string fileName)
        {
            if (string.IsNullOrEmpty(DisplayName))
                throw new InvalidOperationException("The distribution list has no name.");
            StringBuilder objBody = new StringBuilder();
            using (MsgKit.Email objEmail = new MsgKit.Email(new MsgKit.Sender("", "", AddressType.Smtp, MessageFormat.TextAndHtml, false, false), DisplayName, false, false, false))
            {
                foreach (MapiDistributionListMember objMember in Members)
                {
                    objEmail.Recipients.AddTo(objMember.EmailAddress, objMember.DisplayName ?? "", AddressType.Smtp, MapiObjectType.MAPI_MAILUSER, RecipientRowDisplayType.MessagingUser);
                    objBody.AppendLine((objMember.DisplayName ?? "") + " <" + objMember.EmailAddress + ">");
                }
                objEmail.BodyText = objBody.ToString();
                objEmail.AddProperty(MsgKit.NamedPropertyTags.PidLidDistributionListName, DisplayName);
                using (MemoryStream objOut = new MemoryStream())
                {
                    objEmail.Save(objOut);
                    File.WriteAllBytes(fileName, objOut.ToArray());
                }
            }
        }
    }
}
