/*
 * Supplies the soft-key descriptors that views show. Each static property turns one "PREFIX_Text"
 * constant into a NavigationKey holding a bracketed label and a PictureBoxEx bound to a keyboard
 * key and an image resource. The prefix before the first underscore picks the key through
 * StringToKey, and the same string, with key names swapped, picks the image and the label text.
 * Every property read goes through GetKey and CreateNavigationKey and builds a new instance, so
 * two reads never return the same object.
 */
using System.Windows.Forms;
using System;
using CustomControls;
using UI.Properties;
using System.Collections.Generic;


namespace UI.Infrastructure.GUI
{
    public class NavigationKey
    {
        /// <summary>
        /// Each value must contain an underscore, and its prefix must be ESC, ENT, F1, F2 or F3.
        /// Other prefixes throw, and a value without an underscore makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private const string ESC_BACK = "ESC_Back";
        private const string ESC_CLOSE = "ESC_Close";
        private const string ESC_CANCEL = "ESC_Cancel";
        private const string ENTER_OK = "ENT_OK";
        private const string PRINT_RECEIPT = "F1_WIC_Receipt";
        private const string NEW_TRANSACTION = "F1_New_Trx";
        private const string CANCEL_TRANSACTION = "F1_Cnl";
        private const string CONFIRM_TRANSACTION = "F2_Cnf";
        private const string VOID_ITEM = "F3_Void";
        private const string SELECT_ITEM = "ENT_Item";
        private const string F1_PRINT = "F1_Print";
        private const string F1_SETTINGS = "F1_Settings";
        private const string F1_CONFIRM = "F1_Confirm";
        private const string F2_CANCEL = "F2_Cancel";
        private const string F2_SETDATE = "F2_SetDate";
        private const string F2_LAST_ERROR = "F2_LError";

        public string Label { get; set; }
        public PictureBoxEx PictureBox { get; set; }
        
        /// <summary>
        /// Keys start enabled. The setter hides or shows the picture box, so PictureBox must be
        /// assigned before Enabled is set.
        /// </summary>
        private bool enabled = true;
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
                PictureBox.Visible = enabled;
            }
        }


        public static NavigationKey F2LastError
        {
            get
            {
                return GetKey(F2_LAST_ERROR);
            }
        }

        public static NavigationKey F2SetDate
        {
            get
            {
                return GetKey(F2_SETDATE);
            }
        }

        public static NavigationKey F1Print
        {
            get
            {
                return GetKey(F1_PRINT);
            }
        }

        public static NavigationKey F1Confirm
        {
            get
            {
                return GetKey(F1_CONFIRM);
            }
        }

        public static NavigationKey F2Cancel
        {
            get
            {
                return GetKey(F2_CANCEL);
            }
        }

        public static NavigationKey SelectItem
        {
            get
            {
                return GetKey(SELECT_ITEM);
            }
        }

        public static NavigationKey VoidItem
        {
            get
            {
                return GetKey(VOID_ITEM);
            }
        }

        public static NavigationKey CancelTransaction
        {
            get
            {
                return GetKey(CANCEL_TRANSACTION);
            }
        }

        public static NavigationKey ConfirmTransaction
        {
            get
            {
                return GetKey(CONFIRM_TRANSACTION);
            }
        }

        public static NavigationKey PrintReceipt
        {
            get
            {
                return GetKey(PRINT_RECEIPT);
            }
        }

        public static NavigationKey NewTransaction
        {
            get
            {
                return GetKey(NEW_TRANSACTION);
            }
        }

        public static NavigationKey EntOK
        {
            get
            {
                return GetKey(ENTER_OK);
            }
        }

        public static NavigationKey EscBack
        {
            get
            {
                return GetKey(ESC_BACK);
            }
        }

        public static NavigationKey EscClose
        {
            get
            {
                return GetKey(ESC_CLOSE);
            }
        }
        public static NavigationKey F1Settings
        {
            get
            {
                return GetKey(F1_SETTINGS);
            }
        }

        public static NavigationKey EscCancel
        {
            get
            {
                return GetKey(ESC_CANCEL);
            }
        }

        /// <summary>
        /// Each call builds a new key from the given constant.
        /// </summary>
        private static NavigationKey GetKey(string key)
        {
            return CreateNavigationKey(key);
        }

        static Dictionary<string, NavigationKey> keys = new Dictionary<string, NavigationKey>();

        private static NavigationKey CreateNavigationKey(string label)
        {
            // For the resource name, "F3" becomes "Pound" first and then "ESC" becomes "F3". So
            // F3_Void loads the "Pound_Void" image and ESC_Back loads "F3_Back", while their key
            // codes stay F3 and Escape.
            var key = new NavigationKey
            {
                Label = BuildLabel(label),
                PictureBox = new PictureBoxEx()
                {
                    Name = label,
                    Key = (int)StringToKey(label.Substring(0, label.IndexOf("_"))),
                    Image = (System.Drawing.Image)Properties.Resources.ResourceManager.GetObject(label.Replace("F3", "Pound").Replace("ESC", "F3")),
                    Width = 60,
                    Height = 22
                }
            };
            // The starting width of 60 is replaced by the image's own width. If the resource
            // lookup finds nothing, Image is null and this throws NullReferenceException.
            key.PictureBox.Width = key.PictureBox.Image.Width;

            return key;
        }

        /// <summary>
        /// ESC is shown as F3, matching the image choice. "F1_WIC_Receipt" becomes "[F1] WIC
        /// Receipt": the first underscore closes the key, the others become spaces.
        /// </summary>
        private static string BuildLabel(string label)
        {
            label = label.Replace("ESC", "F3");
            return string.Format("[{0}] {1}", label.Substring(0, label.IndexOf("_")), label.Substring(label.IndexOf("_") + 1).Replace("_", " "));
        }
        /// <summary>
        /// Only the exact uppercase prefixes match. For example, "ENT_Item" passes "ENT" and gets
        /// Keys.Enter, which the caller casts to int for PictureBoxEx.Key.
        /// </summary>
        private static Keys StringToKey(string key)
        {
            if (key.Equals("ESC"))
            {
                return Keys.Escape;
            }
            if (key.Equals("ENT"))
            {
                return Keys.Enter;
            }
            if (key.Equals("F1"))
            {
                return Keys.F1;
            }
            if (key.Equals("F2"))
            {
                return Keys.F2;
            }
            if (key.Equals("F3"))
            {
                return Keys.F3;
            }

            else
            {
                // Any other prefix, such as "F4", stops key creation with a plain Exception that
                // names it.
                throw new Exception(string.Format("Unknown Key: {0}", key));
            }
        }
    }
}
