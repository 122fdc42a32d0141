/*
 * Tests plug-in loading in ReaderManager.GetReader and WriterManager.GetWriter, using factories
 * declared in this test assembly and passing the assembly's own path as the dll. TestWriterFactory
 * derives from IWriterFactory and must load. LookAlikeWriterFactory has the same CreateInstance
 * signature on another base and must come back null. TestCloudFactory returns null, so it records
 * in a static field which CreateInstance overload ran and with what arguments.
 */
using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace Office365Export.Tests.Shared
{
    // TORTEZA.WriterManager takes a writer factory from a plug-in only when its base chain holds the
    // abstract class IWriterFactory; a look-alike factory must be refused.
    public class PluginLoaderTests
    {
        /// <summary>
        /// Returns a TestWriter so the loaded result can be checked as IWriter.
        /// </summary>
        public class TestWriterFactory : IWriterFactory
        {
            public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
            {
                return new TestWriter();
            }
        }

        /// <summary>
        /// The same abstract CreateInstance signature as on IWriterFactory but unrelated to it, so
        /// only the base chain tells the two factories apart.
        /// </summary>
        public abstract class OtherFactory
        {
            public abstract IWriter CreateInstance(CreateWriterParams p_objCreateParam);
        }

        public class LookAlikeWriterFactory : OtherFactory
        {
            public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
            {
                return new TestWriter();
            }
        }

        /// <summary>
        /// A minimal IWriter whose methods do nothing and report success; its events are never
        /// raised.
        /// </summary>
        public class TestWriter : IWriter
        {
            public event ExportSuccess OnExportSuccess;
            public event ExportFailure OnExportFailure;
            public event ExportDriveFull OnExportDriveFull;
            public event ExportFileNameChanged onExportFileNameChanged;
            public bool DiskFullContinue { get; set; }
            public bool AddFolder(Folder p_objFolder) { return true; }
            public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems) { return true; }
            public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams) { return true; }
            public bool AddItem(Folder p_objFolder, CreateParams p_objParams) { return true; }
            public void Release() { }
            public Guid GetWriterID() { return Guid.Empty; }
        }

        // TORTEZA.ReaderManager: the Office 365 factory derives from ICloudReaderFactory -> IReaderFactory2,
        // which must lead to the abstract IReaderFactory for the reader plug-in to load at all.
        public class TestCloudFactory : TORTEZA.Reader.Reader2.ICloudReader.ICloudReaderFactory
        {
            /// <summary>
            /// Static because GetReader creates the factory instance itself and it never reaches
            /// the test; each call overwrites the value.
            /// </summary>
            public static string s_strCreatedWith;

            /// <summary>
            /// Records the runtime type name of the params and the key, e.g. O365CreateParams:key
            /// for the test's arguments.
            /// </summary>
            public override TORTEZA.Reader.Reader2.ICloudReader.ICloudReader CreateInstance(TORTEZA.MailExaminerCommon.CreateCloudParams p_objParams, string p_strKey)
            {
                s_strCreatedWith = p_objParams.GetType().Name + ":" + p_strKey;
                return null;
            }

            /// <summary>
            /// Writes a fixed CreateParam prefix instead, so the assertion can tell which overload
            /// ran.
            /// </summary>
            public override TORTEZA.Reader.Reader2.IReader2 CreateInstance(TORTEZA.MailExaminerCommon.CreateParam p_objParams, string p_strKey)
            {
                s_strCreatedWith = "CreateParam:" + p_strKey;
                return null;
            }
        }

        [Fact]
        public void ReaderManager_CallsCloudFactoryThroughIReaderFactoryChain()
        {
            string strDll = typeof(PluginLoaderTests).Assembly.Location;
            // O365CreateParams and a key string; the assertion expects GetReader to route them to
            // the cloud overload.
            object[] arrParams = new object[] { new TORTEZA.MailExaminerCommon.O365CreateParams(), "key" };

            // The returned reader is null here and is ignored; only the static record is checked.
            new TORTEZA.ReaderManager.ReaderManager().GetReader(strDll, "TestCloudFactory", arrParams);

            Assert.Equal("O365CreateParams:key", TestCloudFactory.s_strCreatedWith);
        }

        [Fact]
        public void WriterManager_LoadsIWriterFactory_RefusesLookAlike()
        {
            string strDll = typeof(PluginLoaderTests).Assembly.Location;
            object[] arrParams = new object[] { new CreateWriterParams() };

            // Separate managers for the two loads, so the first result cannot affect the second.
            object objWriter = new TORTEZA.WriterManager.WriterManager().GetWriter(strDll, "TestWriterFactory", arrParams);
            object objRefused = new TORTEZA.WriterManager.WriterManager().GetWriter(strDll, "LookAlikeWriterFactory", arrParams);

            Assert.IsAssignableFrom<IWriter>(objWriter);
            // Refusal shows up as a null result rather than an exception.
            Assert.Null(objRefused);
        }
    }
}
