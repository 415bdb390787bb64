/*
 * Gives a view a bottom bar of navigation key images whose taps and keypad presses call the view's
 * own handler methods. OnActivated and OnDeactivated show and remove the shared app header in
 * workspace1. SetNavigationKeys lays the key images left to right in panel1, then a reflection
 * pass pairs each public parameterless method "On<Name>" declared on the concrete view with a
 * PictureBoxEx named <Name> found anywhere in the view's control tree. Each pair is hooked to the
 * image's DoubleClick and, for the digit, F1 to F3, Escape and Enter keys, to that key's Pressed
 * event. A token stored in keysWiring on each call makes the handlers of earlier calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OpenNETCF.IoC;
using OpenNETCF.IoC.UI;
using UI.Infrastructure.IoC;
using CustomControls;
using System.Windows.Forms;

namespace UI.Infrastructure.GUI
{
    public partial class NavigableViewBase : ViewBase
    {
        /// <summary>
        /// The wiring of the last SetNavigationKeys call; the handlers of an earlier call do
        /// nothing.
        /// </summary>
        private object keysWiring;

        public NavigableViewBase()
        {
            // Builds panel1 with the stretched background pictureBox2 and workspace1;
            // SetNavigationKeys depends on pictureBox2 being the one control in panel1 it keeps.
            InitializeComponent();
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // The header is only shown when the workspace is empty, so an activation that follows
            // another without a deactivation in between does not show it a second time.
            if (workspace1.SmartParts.Count == 0)
            {
                workspace1.Show(RootWorkItem.SmartParts.Get(ViewNames.AppHeader));
            }
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // Deactivated and then closed, so the next OnActivated finds an empty workspace and
            // shows the header again.
            workspace1.Deactivate(RootWorkItem.SmartParts.Get(ViewNames.AppHeader));
            workspace1.Close(RootWorkItem.SmartParts.Get(ViewNames.AppHeader));
        }

        /// <summary>
        /// keysからナビゲーションキーをセットする。
        /// </summary>
        /// <param name="keys"></param>
        protected void SetNavigationKeys(params NavigationKey[] keys)
        {
            // 設定済み
            for (int i = this.panel1.Controls.Count - 1; 0 <= i; i--)
                if (this.panel1.Controls[i] != this.pictureBox2)
                    this.panel1.Controls.RemoveAt(i);
            // The removal loop above runs backwards so RemoveAt does not shift the indices still
            // to be visited. Keys are placed from x = 0 in the order given: widths 60, 60 and 120
            // give x positions 0, 60 and 120.
            int position = 0;
            foreach (var key in keys)
            {
                key.PictureBox.Location = new System.Drawing.Point(position, 0);
                this.panel1.Controls.Add(key.PictureBox);
                // The key image and pictureBox2 both start at (0, 0), so this keeps the key above
                // the background.
                key.PictureBox.BringToFront();
                position = position + key.PictureBox.Width;
            }
            // Each call wires the whole view again. The Pressed and DoubleClick handlers are
            // appended and never removed here, so those of an earlier call check that their
            // wiring is still the view's before they act.
            WirePictureBoxExClick(this, keysWiring = new object());
        }

        /// <summary>
        /// Viewで定義されたメソッド名とPictureBoxEx.Name名がマッチすれば、
        /// PictureBoxEx.DoubleClickイベントにメソッドを結びつける。
        /// </summary>
        /// <param name="control"></param>
        static void WirePictureBoxExClick(NavigableViewBase control, object wiring)
        {
            // GetType gives the runtime subclass, so handler methods are looked up on the concrete
            // view rather than on NavigableViewBase.
            var controlType = control.GetType();
            // Substring(2) drops the "On" prefix: a method "OnBack" pairs with a PictureBoxEx
            // named "Back". Methods with parameters, and methods whose control is not found,
            // produce no pair.
            var actionsAndControls =
                from method in GetActionMethods(controlType).Where(method => method.GetParameters().Length == 0)
                let name = method.Name.Substring(2)
                select new { method, elementName = name } into named
                    // メソッド名のControlが取得できない場合は無視
                    select new { named, matchingControl = GetControl(control, typeof(CustomControls.PictureBoxEx), named.elementName) as CustomControls.PictureBoxEx } into matched
                    where(matched.matchingControl != null)
                    select new { matched.named.method, matched.matchingControl };

            // The query is lazy, so the control tree is searched here, after SetNavigationKeys has
            // added the new key images to panel1.
            foreach (var actionAndControl in actionsAndControls)
            {
                // Binds the method to this view; a matched method must return void, or
                // CreateDelegate throws an ArgumentException.
                var method = (Action)Delegate.CreateDelegate(typeof(Action), control, actionAndControl.method);
                // The wrapper captures this call's token, so once a later call replaces keysWiring
                // the action is skipped.
                Action action = () => { if (control.keysWiring == wiring) method(); };
                // メソッドをActionキャストして追加
                actionAndControl.matchingControl.DoubleClick += (sender, args) => control.Invoke(action);

                //Pressed点で分岐
                if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.D0)
                {
                    // Each branch stores the image in the KeyPad property for its key and adds the
                    // action to that key's Pressed event; a Key matching no branch leaves the
                    // image with only its DoubleClick handler. Invoke runs the action on the
                    // view's UI thread.
                    control.KeyPadD0 = actionAndControl.matchingControl;
                    control.KeyPadD0Pressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.D1)
                {
                    control.KeyPadD1 = actionAndControl.matchingControl;
                    control.KeyPadD1Pressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.D2)
                {
                    control.KeyPadD2 = actionAndControl.matchingControl;
                    control.KeyPadD2Pressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.D3)
                {
                    control.KeyPadD3 = actionAndControl.matchingControl;
                    control.KeyPadD3Pressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.D4)
                {
                    control.KeyPadD4 = actionAndControl.matchingControl;
                    control.KeyPadD4Pressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.D5)
                {
                    control.KeyPadD5 = actionAndControl.matchingControl;
                    control.KeyPadD5Pressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.D6)
                {
                    control.KeyPadD6 = actionAndControl.matchingControl;
                    control.KeyPadD6Pressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.D7)
                {
                    control.KeyPadD7 = actionAndControl.matchingControl;
                    control.KeyPadD7Pressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.D8)
                {
                    control.KeyPadD8 = actionAndControl.matchingControl;
                    control.KeyPadD8Pressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.D9)
                {
                    control.KeyPadD9 = actionAndControl.matchingControl;
                    control.KeyPadD9Pressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.F1)
                {
                    control.KeyPadF1 = actionAndControl.matchingControl;
                    control.KeyPadF1Pressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.F2)
                {
                    control.KeyPadF2 = actionAndControl.matchingControl;
                    control.KeyPadF2Pressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.F3)
                {
                    control.KeyPadF3 = actionAndControl.matchingControl;
                    control.KeyPadF3Pressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.Escape)
                {
                    control.KeyPadEsc = actionAndControl.matchingControl;
                    control.KeyPadEscPressed += () => control.Invoke(action);
                }
                else if (actionAndControl.matchingControl.Key == (int)System.Windows.Forms.Keys.Enter)
                {
                    control.KeyPadEnt = actionAndControl.matchingControl;
                    control.KeyPadEntPressed += () => control.Invoke(action);
                }
            }
        }

        /// <summary>
        /// controlからtypeがnameにマッチするControlを取得する。
        /// </summary>
        /// <param name="control"></param>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static Control GetControl(Control control, Type type, string name)
        {
            // Searches the whole tree below control, starting with control itself.
            return GetSubControls(control, type, name);
        }

        /// <summary>
        /// typeがnameと合致するControlを返す
        /// </summary>
        /// <param name="control"></param>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static Control GetSubControls(Control control, Type type, string name)
        {
            // The type must be exactly equal, so a subclass of PictureBoxEx does not match, and
            // the name comparison is ordinal and case-sensitive.
            if (control.GetType().Equals(type) && control.Name.Equals(name))
                return control;

            foreach (Control c in control.Controls)
            {
                // Depth-first: the first match in Controls order wins, even if another control
                // deeper or later has the same name.
                var t = GetSubControls(c, type, name);
                if (t != null)
                    return t;
            }
            // Null when nothing in this subtree matches, which lets the caller move on to the next
            // sibling.
            return null;
        }

        /// <summary>
        /// typeで宣言されているメソッドのうち、名前が"On"で始まるメソッドを列挙する。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        static IEnumerable<MethodInfo> GetActionMethods(Type type)
        {
            // DeclaredOnly limits the list to methods declared on the given type itself, so
            // handlers declared on a base class of the concrete view are not found.
            return from method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                   where method.Name.StartsWith("On")
                   select method;
        }
    }
}
