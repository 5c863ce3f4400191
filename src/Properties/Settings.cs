/*
 * Holds the user-scoped options of the IDE converter, the Mapper and the Prop Placer as typed
 * properties over the string-keyed store of ApplicationSettingsBase. Every property reads and
 * writes the entry named by nameof itself, so each key matches its property name. A
 * DefaultSettingValue string is converted to the property's type when a setting with no stored
 * value is first read. Callers share the single Default instance, and changes stay in memory until
 * Save is called on it.
 */
using System.Configuration;

namespace GTAConverter.Properties
{
    /// <summary>
    /// The user settings kept between runs: the window binds to them, the converters read and
    /// write them.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes through Default are serialized
        /// across threads. The static initializer runs once, so every caller gets this same wrapped
        /// object.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        //IDE Converter
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool checkBox_IDECON_overwrite { get => (bool)this[nameof(checkBox_IDECON_overwrite)]; set => this[nameof(checkBox_IDECON_overwrite)] = value; }
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool checkBox_IDECON_cutname { get => (bool)this[nameof(checkBox_IDECON_cutname)]; set => this[nameof(checkBox_IDECON_cutname)] = value; }
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool checkBox_IDECON_objs { get => (bool)this[nameof(checkBox_IDECON_objs)]; set => this[nameof(checkBox_IDECON_objs)] = value; }
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool checkBox_IDECON_tobj { get => (bool)this[nameof(checkBox_IDECON_tobj)]; set => this[nameof(checkBox_IDECON_tobj)] = value; }
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool checkBox_IDECON_txdp { get => (bool)this[nameof(checkBox_IDECON_txdp)]; set => this[nameof(checkBox_IDECON_txdp)] = value; }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool checkBox_IDECON_2dfx { get => (bool)this[nameof(checkBox_IDECON_2dfx)]; set => this[nameof(checkBox_IDECON_2dfx)] = value; }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool checkBox_IDECON_anim { get => (bool)this[nameof(checkBox_IDECON_anim)]; set => this[nameof(checkBox_IDECON_anim)] = value; }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool checkBox_IDECON_mlo { get => (bool)this[nameof(checkBox_IDECON_mlo)]; set => this[nameof(checkBox_IDECON_mlo)] = value; }
        /// <summary>
        /// The slider values are stored as double, the type these casts expect. The defaults put
        /// the start at 21, the end at 8 and the variation at 0.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("21")]
        public double slider_IDECON_TOBJ_start { get => (double)this[nameof(slider_IDECON_TOBJ_start)]; set => this[nameof(slider_IDECON_TOBJ_start)] = value; }
        [UserScopedSetting, DefaultSettingValue("8")]
        public double slider_IDECON_TOBJ_end { get => (double)this[nameof(slider_IDECON_TOBJ_end)]; set => this[nameof(slider_IDECON_TOBJ_end)] = value; }
        [UserScopedSetting, DefaultSettingValue("0")]
        public double slider_IDECON_TOBJ_variation { get => (double)this[nameof(slider_IDECON_TOBJ_variation)]; set => this[nameof(slider_IDECON_TOBJ_variation)] = value; }
        /// <summary>
        /// Unsigned, so the stored value cannot be negative, and a fresh user profile starts from
        /// 0.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public uint lastAssignedID { get => (uint)this[nameof(lastAssignedID)]; set => this[nameof(lastAssignedID)] = value; }

        //Mapper
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool checkBox_MAPPER_overwrite { get => (bool)this[nameof(checkBox_MAPPER_overwrite)]; set => this[nameof(checkBox_MAPPER_overwrite)] = value; }
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool checkBox_MAPPER_cutname { get => (bool)this[nameof(checkBox_MAPPER_cutname)]; set => this[nameof(checkBox_MAPPER_cutname)] = value; }
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool checkBox_MAPPER_dfftxdlist { get => (bool)this[nameof(checkBox_MAPPER_dfftxdlist)]; set => this[nameof(checkBox_MAPPER_dfftxdlist)] = value; }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool checkBox_MAPPER_emptytxd { get => (bool)this[nameof(checkBox_MAPPER_emptytxd)]; set => this[nameof(checkBox_MAPPER_emptytxd)] = value; }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool checkBox_MAPPER_txdsubfolder { get => (bool)this[nameof(checkBox_MAPPER_txdsubfolder)]; set => this[nameof(checkBox_MAPPER_txdsubfolder)] = value; }
        /// <summary>
        /// Held as long, so the cast here must stay (long); a value stored as another numeric type
        /// would fail to unbox.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public long textBox_MAPPER_LOD_ID { get => (long)this[nameof(textBox_MAPPER_LOD_ID)]; set => this[nameof(textBox_MAPPER_LOD_ID)] = value; }
        /// <summary>
        /// Starts as an empty string, unlike the four path labels below.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string textBox_MAPPER_modelpath { get => (string)this[nameof(textBox_MAPPER_modelpath)]; set => this[nameof(textBox_MAPPER_modelpath)] = value; }
        // The four paths below start with a hint, not an empty string: ReColor builds a FileInfo
        // or DirectoryInfo from each, and an empty path throws.
        [UserScopedSetting, DefaultSettingValue("Drop the IPL file here")]
        public string label_MAPPER_IPLFILE { get => (string)this[nameof(label_MAPPER_IPLFILE)]; set => this[nameof(label_MAPPER_IPLFILE)] = value; }
        [UserScopedSetting, DefaultSettingValue("Drop the stream folder here")]
        public string label_MAPPER_STREAMFILE { get => (string)this[nameof(label_MAPPER_STREAMFILE)]; set => this[nameof(label_MAPPER_STREAMFILE)] = value; }
        [UserScopedSetting, DefaultSettingValue("Drop the IDE file here")]
        public string label_MAPPER_IDEFILE { get => (string)this[nameof(label_MAPPER_IDEFILE)]; set => this[nameof(label_MAPPER_IDEFILE)] = value; }
        [UserScopedSetting, DefaultSettingValue("Drop the LOD file here")]
        public string label_MAPPER_LODFILE { get => (string)this[nameof(label_MAPPER_LODFILE)]; set => this[nameof(label_MAPPER_LODFILE)] = value; }

        //Prop Placer
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool checkBox_PROP_overwrite { get => (bool)this[nameof(checkBox_PROP_overwrite)]; set => this[nameof(checkBox_PROP_overwrite)] = value; }
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool checkBox_PROPS_binary { get => (bool)this[nameof(checkBox_PROPS_binary)]; set => this[nameof(checkBox_PROPS_binary)] = value; }
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool checkBox_PROPS_MASSIDE { get => (bool)this[nameof(checkBox_PROPS_MASSIDE)]; set => this[nameof(checkBox_PROPS_MASSIDE)] = value; }
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool checkBox_PROPS_MASSOPL { get => (bool)this[nameof(checkBox_PROPS_MASSOPL)]; set => this[nameof(checkBox_PROPS_MASSOPL)] = value; }
        /// <summary>
        /// These start empty, so code reading them sees an empty string until the user sets a
        /// value.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string textBox_PROPS_OUTNAME { get => (string)this[nameof(textBox_PROPS_OUTNAME)]; set => this[nameof(textBox_PROPS_OUTNAME)] = value; }
        [UserScopedSetting, DefaultSettingValue("")]
        public string label_PROPS_IPLFILE { get => (string)this[nameof(label_PROPS_IPLFILE)]; set => this[nameof(label_PROPS_IPLFILE)] = value; }
        [UserScopedSetting, DefaultSettingValue("")]
        public string label_PROPS_OPLFILE { get => (string)this[nameof(label_PROPS_OPLFILE)]; set => this[nameof(label_PROPS_OPLFILE)] = value; }
        [UserScopedSetting, DefaultSettingValue("")]
        public string label_PROPS_RenameList { get => (string)this[nameof(label_PROPS_RenameList)]; set => this[nameof(label_PROPS_RenameList)] = value; }
    }
}
