using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Text;

using EnvironmentConfig.DataValue;

namespace l10n
{
    public class Localization
    {
        public static readonly string DefaultLang = "english";
        public string GetLocalizationDir ( )
        {
            if ( suiteInfo.langInfo == null )
            {
                return null;
            }

            return Path.Combine ( suiteInfo.langInfo.Directory, suiteInfo.langInfo.CurrentLang );
        }

        public string GetLanguage ( )
        {
            if ( suiteInfo.langInfo == null )
            {
                return DefaultLang;
            }

            return suiteInfo.langInfo.CurrentLang;
        }

        public string GetLocalizationPath ( )
        {
            // When no language info exists, the directory part is null and the path begins with a
            // backslash.
            return GetLocalizationDir ( ) + @"\" + ProjectName + "." + GetLanguage ( ) + ".txt";
        }

        static private void WriteTranslatedString ( string id, string value, StreamWriter sw )
        {
            string text = id + sepString + value;
            sw.WriteLine ( text );
        }

        static private void WriteControlToStream ( Control root, StreamWriter sw )
        {
            WriteControlToStream ( string.Empty, root, sw );
        }

        static private void WriteControlToStream ( string controlFieldName, Control root, StreamWriter sw )
        {
            // Only non-empty texts without "Version" in them are written, so a caption holding a
            // version number keeps its run-time value and never enters the file.
            if ( string.IsNullOrEmpty ( root.Text ) == false && root.Text.IndexOf ( "Version" ) == -1 )
            {
                WriteTranslatedString ( string.IsNullOrEmpty ( controlFieldName ) ? root.Name : controlFieldName, root.Text, sw );
            }

            try
            {
                Type rootType = root.GetType ( );
                FieldInfo[] fieldInfos = rootType.GetFields ( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy );
                FieldInfo fieldInfoItem = null;
                for ( int idx = 0; idx < fieldInfos.Length; idx++ )
                {
                    fieldInfoItem = fieldInfos [ idx ];
                    object rootFieldContent = fieldInfoItem.GetValue ( root );
                    if ( null == rootFieldContent )
                    {
                        continue;
                    }
                    var fieldName = string.IsNullOrEmpty ( controlFieldName ) ? fieldInfoItem.Name : controlFieldName + "." + fieldInfoItem.Name;
                    if ( rootFieldContent is Control )
                    {
                        // Container-like controls that are not in this list are walked
                        // recursively, so their children get dotted keys such as "panelA.button1".
                        // Listed types are written as one leaf entry, and their own child fields
                        // are never visited.
                        if ( rootFieldContent is Label == false && rootFieldContent is Button == false && rootFieldContent is TextBox == false && rootFieldContent is CheckBox == false && rootFieldContent is RadioButton == false && rootFieldContent is NumericUpDown == false && rootFieldContent is Panel == false && rootFieldContent is TabControl == false && rootFieldContent is ComboBox == false && rootFieldContent is ListView == false )
                        {
                            WriteControlToStream ( fieldName, rootFieldContent as Control, sw );
                        }
                        else
                        {
                            Control Ctrl = rootFieldContent as Control;
                            if ( null != Ctrl )
                            {
                                WriteTranslatedString ( fieldName, Ctrl.Text, sw );
                            }
                        }
                    }

                    else
                    {
                        Type rootFieldType = rootFieldContent.GetType ( );
                        string val = string.Empty;
                        // Non-control fields are written when they are marked strings or when
                        // their type exposes a string "Text" property. Otherwise a public string
                        // "Text" field is used.
                        if ( GetPropertyValue ( root, fieldInfoItem, rootFieldType, "Text", rootFieldContent, ref val ) )
                        {
                            WriteTranslatedString ( fieldName, val, sw );
                        }
                        else
                        {
                            FieldInfo fieldInfo = rootFieldType.GetField ( "Text" );
                            if ( fieldInfo != null && fieldInfo.FieldType == typeof ( string ) )
                            {
                                WriteTranslatedString ( fieldName, fieldInfo.GetValue ( rootFieldContent ) as string, sw );
                            }
                        }
                    }
                }
            }
            catch ( Exception )
            {
                //NOP
            }
        }
        /// <summary>
        /// A string field marked with TranslatableItem wins over a "Text" property. It is read from
        /// the owner (root), not from the field's value, because the value here is the string
        /// itself.
        /// </summary>
        protected static bool GetPropertyValue ( object root, FieldInfo currentFiledInfo, Type targetFiledType, string properyName, object filedValue, ref string value )
        {
            PropertyInfo textPropertyInfo = targetFiledType.GetProperty ( properyName, typeof ( string ) );
            if ( currentFiledInfo.FieldType == typeof ( string ) && Attribute.IsDefined ( currentFiledInfo, typeof ( TranslatableItem ) ) )
            {
                value = currentFiledInfo.GetValue ( root ) as string;
                return true;
            }
            else
                if ( textPropertyInfo != null && textPropertyInfo.PropertyType == typeof ( string ) )
                {
                    value = textPropertyInfo.GetValue ( filedValue, null ) as string;
                    return true;
                }

            return false;
        }





        public string ProjectName
        {
            get
            {
                return _projectName;
            }
        }

        private EnvironmentConfig.DataValue.ProductInfo suiteInfo;

        private Dictionary<string, string> _constants = new Dictionary<string, string> ( );

        private string _projectName;

        public Localization ( string projectName, EnvironmentConfig.DataValue.ProductInfo suiteInfo )
        {
            _projectName = projectName;
            this.suiteInfo = suiteInfo;
        }


        private string GetDefaultFilePath ( )
        {
            return Path.Combine ( GetDefaultLocalizationDir ( ), ProjectName + ".txt" );
        }

        private string GetDefaultLocalizationDir ( )
        {
            if ( suiteInfo.langInfo == null )
            {
                return @"";
            }

            return Path.Combine ( suiteInfo.langInfo.Directory, DefaultLang );
        }

        static private string sepString = "\t";//fields seperator


        public void SaveDefaultControlsTexts ( Control parentConrtol, bool append)
        {
            // The default file path omits the language suffix used by GetLocalizationPath and
            // always lives under the "english" folder.
            string path = GetDefaultFilePath ( );

            // Without language info the path has no directory part, and the file goes to the
            // current directory.
            string dir = System.IO.Path.GetDirectoryName ( path );
            if ( dir != "" && !Directory.Exists ( dir ) )
            {
                Directory.CreateDirectory ( dir );
            }

            // Append mode lets several forms share one default file, and a false value truncates
            // it first.
            var sw = new StreamWriter ( path, append, Encoding.UTF8 );
            WriteControlToStream ( parentConrtol, sw );
            sw.Close ( );
        }

        public void SaveDefault(object target, bool append)
        {
            string path = GetDefaultFilePath();
            // Unlike SaveDefaultControlsTexts, this does not create the directory, so it must
            // already exist.
            var sw = new StreamWriter(path, append, Encoding.UTF8);
            this.WriteDefault(target, sw);
            sw.Close();

        }

        public void SaveDefault ( Type type, bool append )
        {
            string path = GetDefaultFilePath ( );
            var sw = new StreamWriter ( path, append, Encoding.UTF8 );
            WriteDefault ( null, type, sw );
            sw.Close ( );
        }

        protected void WriteDefault(object target, StreamWriter sw)
        {
            Type targetType = target.GetType();
            WriteDefault(target, targetType, sw);
        }

        static private void WriteDefault(object target, Type type, StreamWriter sw)
        {
            // Unlike TryTranslate, FlattenHierarchy is not set, so inherited static fields are not
            // written. A null value with a null Default is skipped.
            BindingFlags bind = BindingFlags.Public | BindingFlags.NonPublic;
            if (target != null)
            {
                bind |= BindingFlags.Instance;
            }
            else
            {
                bind |= BindingFlags.Static;
            }

            var fields = type.GetFields(bind);
            TranslatableItem attribute = null;
            string value = null;
            foreach (var fieldInfo in fields)
            {
                attribute = Attribute.GetCustomAttribute(fieldInfo, typeof(TranslatableItem)) as TranslatableItem;
                if (attribute != null)
                {
                    value = fieldInfo.GetValue(target) as string;
                    value = string.IsNullOrEmpty(value) ? attribute.Default : value; // Default value will be used when there's no current value.
                    if (value != null)
                    {
                        WriteTranslatedString(fieldInfo.Name, value, sw);
                    }
                }
            }
        }

        static private Control FindControlByName ( Control root, string name )
        {
            if ( root.Name == name )
            {
                return root;
            }
            
            foreach ( Control ctrl in root.Controls )
            {
                var r = FindControlByName ( ctrl, name );
                if ( r != null )
                {
                    return r;
                }
            }
            return null;
        }

        private static void FastUpdateText ( object parentCtrl, Type parentCtrlType, string ctrlName, string ctrlText )
        {
            // There are dot in this name, meaning it has a generation ( grand...? ) parent.
            BindingFlags binding = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            int dot = ctrlName.IndexOf ( '.' );
            if ( -1 != dot )
            {               
                string parentName = ctrlName.Substring ( 0, dot );
                string leftName = ctrlName.Substring ( dot + 1 );
				FieldInfo field = parentCtrlType.GetField( parentName, binding );
                if ( null == field )
                {
                    return;
                }
                object val = field.GetValue( parentCtrl ) ;	
                if ( val != null )
                {
                    FastUpdateText ( val, val.GetType(), leftName, ctrlText );
                }
            }
            else // No dot, this is itself.
            {
                var field = parentCtrlType.GetField ( ctrlName, binding );
                // When no field matches, a control whose own Name equals the key gets the text.
                // This is how the root entry, written under root.Name, is restored.
                if ( null == field )
                {
                    var parentControl = parentCtrl as Control;
                    if ( parentControl != null && parentControl.Name == ctrlName )
                    {
                        parentControl.Text = ctrlText;
                    }
                    return;
                }
                object val = field.GetValue ( parentCtrl );
                if ( null == val )
                {
                    return;
                }

                // Is attribute-markded string property/field?
                if ( field.FieldType == typeof ( string ) )
                {
                    var attr = Attribute.GetCustomAttribute ( field, typeof ( TranslatableItem ) ) as TranslatableItem;
                    if ( attr != null )
                    {
                        field.SetValue ( parentCtrl, ctrlText );
                        return;
                    }
                }

                // Otherwise the text goes to the value's string "Text" property. The "Text" field
                // is tried when there is no string "Text" property.
                Type valType = val.GetType ();
                var prop = valType.GetProperty("Text", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
                if ( null != prop && prop.PropertyType == typeof ( string ) )
                {
                    prop.SetValue(val, ctrlText, null );
                }
                else
                {
                    var txt_field = valType.GetField("Text", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
                    if ( null != txt_field )
                    {
                        if ( txt_field.FieldType == typeof(string)) 
                        {
                            txt_field.SetValue(val, ctrlText );
                        }
                    }
                }

                return;
            }
        }

        public void Load ( )
        {
            _constants.Clear ( );

            string path = GetLocalizationPath ( );
            string lastKey = null;
            try
            {
                var sr = new StreamReader ( path, Encoding.UTF8 );

                string line = null;
                string value = null;

                // Lines without a tab continue the previous entry's value and are joined with
                // "\n". Continuation lines before any key are dropped, and a repeated key keeps
                // its last value.
                while ( ( line = sr.ReadLine ( ) ) != null )
                {
                    // The "#constants#" line ends the control section. Following entries go into
                    // the same dictionary with the same continuation rule, so keys there can
                    // overwrite earlier ones.
                    if ( line == "#constants#" )
                    {
                        break;
                    }

                    //This is a name fragment.
                    int pos = line.IndexOf ( sepString ) ;
                    // Only the first tab separates key and value, so the value itself may contain
                    // tabs.
                    if ( pos == -1 ) 
                    {
                        if ( lastKey != null)
                        {
                            _constants[ lastKey ] = _constants[ lastKey ] + "\n" + line;
                        } 
                        continue;
                    }
                    
                    lastKey = line.Substring(0, pos);//update lastKey
                    value = line.Substring ( pos + 1 );
                      
                    _constants [ lastKey ] = value;
                    value = null;
                }
                string prefix = null;

                while ( ( line = sr.ReadLine ( ) ) != null )
                {
                    int pos = line.IndexOf ( sepString ) ;
                    if ( pos == -1)
                    {
                        if ( prefix != null)
                        {
                            _constants[ prefix ] = _constants[ prefix ] + "\n" + line;
                        } 
                        continue;
                    }
                    
                    prefix = line.Substring(0, pos);
                    _constants[prefix] = line.Substring ( pos + 1 );

                }
                sr.Close ( );
            }
            catch ( Exception )
            {
                //NOP
            }
        }

        /// <summary>
        /// Load runs first, so every call rereads the file for the current language. Each key is
        /// applied by path from the root control's fields.
        /// </summary>
        public void TranslateAllControls ( Control parentConrtol )
        {
            Load ( );

            
            var type = parentConrtol.GetType ( );
            string val = null;
            foreach ( var key in _constants.Keys )
            {
                val = _constants [ key ];
                FastUpdateText ( parentConrtol, type, key , val );
            }

        }

        public string TryTranslate(string key, string _default)
        {
            if (_constants.ContainsKey(key))
            {
                return _constants[key];
            }
            else
            {
                return _default;
            }
        }

        /// <summary>
        /// Try to translate the translatable fileds in the giving object according to <code>TranslatableItemAttribute</code>.
        /// </summary>
        /// <param name="target">translate target</param>
        public void TryTranslate(object target)
        {
            Type targetType = target.GetType();
            TryTranslate(target, targetType);
        }

        /// <summary>
        /// Try to translate the static fiels defined in the given type.
        /// </summary>
        /// <param name="type">a type, containing static fields.</param>
        public void TryTranslate(Type type)
        {
            TryTranslate(null, type);
        }

        /// <summary>
        /// Try to translate the translatable fields in the giving object according to the type has been specified.
        /// <para>This method can be used for translate static fields.</para>
        /// </summary>
        /// <param name="target">translate target. It can be <code>null</code> when you attempt to translate static fields.</param>
        /// <param name="type">the type to be reflected</param>
        public void TryTranslate(object target, Type type)
        {
            // A null target selects static fields, and a non-null target selects instance fields.
            // Both include non-public fields and fields inherited through FlattenHierarchy.
            BindingFlags bind = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            if (target != null)
            {
                bind |= BindingFlags.Instance;
            }
            else
            {
                bind |= BindingFlags.Static;
            }
            var fields = type.GetFields(bind);
            string val = null;
            string defaultVal = null;
            TranslatableItem attribute = null;
            foreach (var fInfo in fields)
            {
                attribute = Attribute.GetCustomAttribute(fInfo, typeof(TranslatableItem)) as TranslatableItem;
                if (attribute != null)
                {
                    defaultVal = fInfo.GetValue(target) as string;
                    defaultVal = string.IsNullOrEmpty(defaultVal) ? attribute.Default : defaultVal;
                    val = TryTranslate(fInfo.Name, defaultVal);
                    // The field is written only when a translation differs from the default. An
                    // empty field falls back to the attribute's Default before lookup.
                    if (val != defaultVal)
                    {
                        fInfo.SetValue(target, val);
                    }
                }
            }
        }


        public void SaveDefaultControlsTexts ( Control control )
        {
            SaveDefaultControlsTexts ( control, false );
        }
    }
}
