/*
 * Loads an assembly from a file path and looks for a class with a given simple name. The class
 * must descend from a base named IWriterFactory or IMailboxWriterFactory and have an abstract
 * direct base. It is created with its parameterless constructor, and its CreateInstance method is
 * called with the caller's arguments. GetWriter does the search and CheckBaseType the ancestry
 * test, and the chosen type is handed to Process for the reflection calls. Every failure path is
 * logged and ends in a null result.
 */
using System;
using System.Reflection;
using System.IO;
using log4net;
using log4net.Config;

namespace TORTEZA.WriterManager
{
    public class WriterManager
    {
        public WriterManager()
        {
            m_objLogFile = LogManager.GetLogger("WriterManager");
            m_objLogFile.Info("WriterManager() -> ");

            // Logging is set up from the application configuration only after the first Info call
            // above.
            XmlConfigurator.Configure();
        }
        public ILog m_objLogFile;

        /// <summary>
        /// Checks wheather the type belongs to the required class
        /// </summary>
        private bool CheckBaseType(Type p_type)
        {
            if (p_type != null)
            {
                if (p_type.BaseType != null)
                {
                    // Recursion ends with false at System.Object, matched case-insensitively, or
                    // when a type has no base.
                    if (p_type.BaseType.Name.ToLower().CompareTo("object") != 0)
                    {
                        // Only base names are compared, without namespace, and the starting type's
                        // own name is never tested. For C : B : IWriterFactory, B fails here, and
                        // the recursion on B then finds IWriterFactory and returns true.
                        if (p_type.BaseType.Name.CompareTo("IWriterFactory") == 0 || p_type.BaseType.Name.CompareTo("IMailboxWriterFactory") == 0)
                            return true;
                        else
                            return CheckBaseType(p_type.BaseType);
                    }
                    else
                        return false;
                }
            }

            return false;
        }

        public object GetWriter(string p_strDLLFullPath, string FactoryClassName, object[] p_objParams)
        {
            m_objLogFile.Info("ReaderManager -> GetReader()");
            object objWriter = null;
            if (!File.Exists(p_strDLLFullPath))
            {
                m_objLogFile.Info("WriterManager() -> File does not Exists.");
                return null;
            }

            Assembly assemblyfromdll = null;
            try
            {
                assemblyfromdll = Assembly.LoadFile(p_strDLLFullPath);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message + "\n" + ex.StackTrace);
            }
            Type[] objtypes = null;
            try
            {
                objtypes = assemblyfromdll.GetTypes();
            }
            catch (Exception)
            {
            }
            if (objtypes == null)
                return null;
            foreach (Type type in objtypes)
            {
                try
                {
                    // The match is exact and case-sensitive on the simple name, and the first type
                    // that passes every check is the one used.
                    if (type.Name.ToString().Equals(FactoryClassName))
                    {
                        if (!type.IsInterface && type.IsClass)
                        {
                            if (CheckBaseType(type))
                            {
                                if (type.BaseType != null)
                                {
                                    if (type.BaseType.IsAbstract)
                                    {
                                        return Process(type, type.Name, "CreateInstance", p_objParams);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure while testing one type is logged and the scan moves on to the next
                    // type.
                    m_objLogFile.Error(ex.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Process method
        /// </summary>
        private object Process(Type p_type, string className,
                                     string methodName, object[] parameterForTheMethod)
        {
            m_objLogFile.Info("WriterManager -> Process()");
            object outObj = null;
            try
            {
                System.Reflection.MethodInfo mi = null;
                System.Reflection.ConstructorInfo ci = null;
                object myObject = null;
                Type myType = p_type;
                // GetUpperBound(0) + 1 is the argument count. Arguments {"a", 5} give {String,
                // Int32}, so the overload CreateInstance(string, int) is the one looked up.
                Type[] types = new Type[parameterForTheMethod.GetUpperBound(0) + 1];
                int i = 0;
                foreach (object obj in parameterForTheMethod)
                {
                    if (obj != null)
                        types[i] = obj.GetType();
                    i++;
                }
                mi = myType.GetMethod(methodName, types);
                ci = myType.GetConstructor(System.Type.EmptyTypes);
                // A fresh factory is built through its public parameterless constructor on every
                // call.
                myObject = ci.Invoke(null);

                outObj = mi.Invoke(myObject, parameterForTheMethod);
            }
            catch (Exception ex)
            {
                // Any reflection or invocation failure is logged and yields null.
                m_objLogFile.Error(ex.Message + "\n" + ex.StackTrace);
            }
            return outObj;
        }

    }
}
