// Part of the kiosk host stand-in: the kiosk setup's registration of a managed COM class, as
// regasm /codebase does it on Windows (Mono has no regasm): the class under
// HKEY_CLASSES_ROOT\CLSID with the Class, Assembly and CodeBase of its InprocServer32, then the
// class's own [ComRegisterFunction] (component categories).
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace KioskHost
{
    public static class k_Registration
    {
        static string KeyName(Type ak_Type)
        {
            return @"CLSID\" + ak_Type.GUID.ToString("B").ToUpperInvariant();
        }

        public static void Register(Type ak_Type)
        {
            using (RegistryKey lk_Server = Registry.ClassesRoot.CreateSubKey(KeyName(ak_Type) + @"\InprocServer32"))
            {
                lk_Server.SetValue("", "mscoree.dll");
                lk_Server.SetValue("Class", ak_Type.FullName);
                lk_Server.SetValue("Assembly", ak_Type.Assembly.FullName);
                lk_Server.SetValue("CodeBase", ak_Type.Assembly.CodeBase);
            }
            Call(ak_Type, typeof(ComRegisterFunctionAttribute));
        }

        public static void Unregister(Type ak_Type)
        {
            Call(ak_Type, typeof(ComUnregisterFunctionAttribute));
            Registry.ClassesRoot.DeleteSubKeyTree(KeyName(ak_Type), false);
        }

        static void Call(Type ak_Type, Type ak_Attribute)
        {
            foreach (MethodInfo lk_Method in ak_Type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (lk_Method.IsDefined(ak_Attribute, false))
                    lk_Method.Invoke(null, new object[] { ak_Type });
        }
    }
}
