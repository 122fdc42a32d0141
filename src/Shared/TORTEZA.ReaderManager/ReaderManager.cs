/*
 * Loads an assembly from a file path at runtime, picks a class by simple name whose inheritance
 * chain reaches a base type named IReaderFactory or IStorageFactory, and returns what that class's
 * CreateInstance method gives back. GetReader checks the file, loads the assembly and filters its
 * types, using CheckBaseType to walk the ancestry. It then hands the chosen type to Process, which
 * constructs it with its parameterless constructor and invokes the method. Errors in these steps
 * are written to the shared log4net logger, and GetReader returns null instead of throwing.
 */
using System;
using System.Reflection;
using System.IO;

namespace TORTEZA.ReaderManager
{
    public class ReaderManager
    {
        public log4net.ILog m_objLogFile = null;

        public ReaderManager()
        {
            m_objLogFile = log4net.LogManager.GetLogger("ReaderManager");

            m_objLogFile.Info("ReaderManager() -> ");
        }
        //false: cant be loaded
        // true: can be loaded
        private bool CheckBaseType(Type p_type)
        {
            // Ancestors are matched by simple name only, so the namespace is ignored. For class A
            // : B where B : IReaderFactory, A's base B does not match, so the call recurses on B,
            // whose base matches and gives true.
            if (p_type != null && p_type.BaseType != null)
            {
                // The walk stops with false at a base named object in any letter case, or at a
                // null base.
                if (p_type.BaseType.Name.ToLower().CompareTo("object") != 0)
                {
                    if (p_type.BaseType.Name.CompareTo("IReaderFactory") == 0 ||
                        p_type.BaseType.Name.CompareTo("IStorageFactory") == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return CheckBaseType(p_type.BaseType);
                    }

                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        public object GetReader(string p_strDLLFullPath, string FactoryClassName, object[] p_objParams)
        {
            m_objLogFile.Info("ReaderManager -> GetReader()");

            if (!File.Exists(p_strDLLFullPath))
            {
                // A missing file returns null without writing anything to the log.
                return null; //no such file
            }
            Assembly reader = null;
            try
            {

                // If loading fails, the error is logged and reader stays null, so the next check
                // returns null.
                reader = Assembly.LoadFile(p_strDLLFullPath);
            }
            catch (Exception exc1)
            {
                m_objLogFile.Error(exc1.Message + "\n" + exc1.StackTrace);
            }
            if (reader == null)
            {
                return null;
            }
            Type[] types = null;
            try
            {
                // If the types cannot be read, the whole lookup gives up rather than searching a
                // partial list.
                types = reader.GetTypes();
            }
            catch (Exception exc2)
            {
                m_objLogFile.Error(exc2.Message + "\n" + exc2.StackTrace);
                return null;
            }
            foreach (Type type in types)
            {
                try
                {
                    // The comparison is case-sensitive on the name without namespace. The first
                    // matching type that passes every check wins. An exception for one type is
                    // logged, and the loop moves on.
                    if (type.Name.Equals(FactoryClassName))
                    {
                        if (type.IsInterface == false && type.IsClass == true &&
                            CheckBaseType(type) == true)
                        {
                            // The direct base class must also be abstract, or the type is skipped.
                            if (type.BaseType != null && type.BaseType.IsAbstract == true)
                            {
                                return Process(type, type.Name, "CreateInstance", p_objParams);

                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    m_objLogFile.Error(exc.Message + "\n" + exc.StackTrace);
                }
            }
            return null;
        }


        /// <summary>
        /// Creates an instance of the class type and invokes the given method on it
        /// </summary>
        /// <param name="p_type">class type</param>
        /// <param name="className">class name</param>
        /// <param name="methodName">method name</param>
        /// <param name="parameterForTheMethod">Parameters to the class function</param>
        /// <returns>the object returned by the invoked method</returns>
        /// 
        private object Process(Type p_type, string className, string methodName, object[] parameterForTheMethod)
        {
            m_objLogFile.Info("ReaderManager -> Process()");

            object ret = null;
            MethodInfo method = null;
            ConstructorInfo ctorinfo = null;
            object obj = null;
            Type type = p_type;
            Type[] parameterType;

            int i = 0;
            try
            {
                // One slot is made per argument. A null argument leaves its slot null, because no
                // runtime type can be read from it.
                parameterType = new Type[parameterForTheMethod.GetUpperBound(0) + 1];
                foreach (object par in parameterForTheMethod)
                {
                    if (par != null)
                        parameterType[i] = par.GetType();
                    i++;
                }

                // The overload is chosen from the runtime argument types, so arguments ("path", 5)
                // look up CreateInstance(string, int). If no method or parameterless constructor
                // is found, the resulting exception is logged and null is returned.
                method = type.GetMethod(methodName, parameterType);
                ctorinfo = type.GetConstructor(Type.EmptyTypes);
                obj = ctorinfo.Invoke(null);
                ret = method.Invoke(obj, parameterForTheMethod);
            }
            catch (Exception exc)
            {
                m_objLogFile.Error(exc.Message + "\n" + exc.StackTrace);
            }
            finally
            {
                method = null;
                ctorinfo = null;
                obj = null;
                type = null;
                parameterType = null;
            }
            return ret;
        }
    }
}
