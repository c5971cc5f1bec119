// Replacement for the UI library's skin manager and look-and-feel (DevExpress.Skins, DevExpress.LookAndFeel): a list of skin names and the chosen one.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace DevExpress.Skins
{
    public class SkinManager
    {
        public static SkinManager Default { get; } = new SkinManager();

        // The built-in skin the designer names, then the skins registered from skin assemblies.
        public List<string> Skins { get; } = new List<string> { "Metropolis" };

        public static bool FormSkinsEnabled { get; private set; }
        public static bool MdiFormSkinsEnabled { get; private set; }

        public static void EnableFormSkins()
        {
            FormSkinsEnabled = true;
        }

        public static void EnableMdiFormSkins()
        {
            MdiFormSkinsEnabled = true;
        }

        // A skin class names each of its skins through a string[] property SkinInfoN: { name, resource prefix }.
        public void RegisterAssembly(Assembly assembly)
        {
            foreach (var type in assembly.GetExportedTypes())
            {
                object instance = null;
                foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!property.Name.StartsWith("SkinInfo") || property.PropertyType != typeof(string[]) || type.IsAbstract)
                    {
                        continue;
                    }
                    instance = instance ?? Activator.CreateInstance(type);
                    var info = (string[])property.GetValue(instance, null);
                    if (info != null && info.Length > 0 && !Skins.Contains(info[0]))
                    {
                        Skins.Add(info[0]);
                    }
                }
            }
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel { SkinName = "Metropolis" };

        public string SkinName { get; set; }
        public bool UseDefaultLookAndFeel { get; set; }

        // Selects a skin the skin manager knows; an unknown name is refused.
        public void SetSkinStyle(string skinName)
        {
            if (!Skins.SkinManager.Default.Skins.Contains(skinName))
            {
                throw new ArgumentException("Unknown skin: " + skinName, "skinName");
            }
            SkinName = skinName;
        }
    }

    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel(IContainer container)
        {
            container.Add(this);
        }

        public UserLookAndFeel LookAndFeel
        {
            get { return UserLookAndFeel.Default; }
        }
    }
}
