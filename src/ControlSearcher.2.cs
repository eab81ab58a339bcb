/*
 * Collects every control of one WinForms form into a flat list once, when the object is
 * constructed, and answers lookups against that list by type full name, Name and Text. The
 * constructor walks the control tree depth-first, so the list begins with the form and each parent
 * comes before its children. The FindControl overload that takes a description, and the typed
 * finders built on it, log and throw when nothing matches or when the match has the wrong type. A
 * second group of methods flattens ToolStrip, MenuStrip and drop-down items into lists of
 * ToolStripItem, and FindStripItem searches such a list with the same criteria rules as
 * FindControl.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuasaLor
{
    class ControlSearcher
    {
        /// <summary>
        /// 链表保存指定类型的控件
        /// </summary>
        List<Control> lstOfCtrl;
        /// <summary>
        /// 当前窗体
        /// </summary>
        Form frmCurr = null;
        /// <summary>
        /// 构造函数，初始化变量
        /// </summary>
        /// <param name="frm"></param>
        public ControlSearcher(Form frm)
        {
            //初始化环境变量
            frmCurr = frm;
            // The list must exist before EnumChildControl runs, because that method appends to it.
            // The list is filled only here, so controls added to the form later are never seen by
            // FindControl or EnumAllToolItems.
            lstOfCtrl = new List<Control>();

            //查找所有的控件
            EnumChildControl(frmCurr);
        }

        /// <summary>
        /// 查找父窗体的子控件
        /// </summary>
        /// <param name="ctrl"></param>
        private void EnumChildControl(Control ctrl)
        {
            // Each control is added before its children (pre-order). For a form holding a panel
            // that holds a button, the list is form, panel, button, so a search returns the
            // outermost match first.
            lstOfCtrl.Add(ctrl);
            foreach (Control c1 in ctrl.Controls)
            {
                EnumChildControl(c1);
            }
        }

        #region 查找控件

        /// <summary>
        /// 查找指定的控件
        /// </summary>
        /// <param name="className"></param>
        /// <param name="name"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public Control FindControl(string className, string name, string text)
        {
            // Each non-blank criterion must match exactly, using a case-sensitive, current-culture
            // comparison. A criterion that is empty or only whitespace is skipped, so passing
            // three empty strings returns the first list entry, which is the form itself. All
            // three arguments must be non-null, since Trim is called on each.
            Control ctrl = null;
            bool bFound;
            foreach (Control c1 in lstOfCtrl)
            {
                bFound = true;
                if (className.Trim().Length > 0)
                {
                    // className is compared with the full type name including its namespace, e.g.
                    // System.Windows.Forms.Button rather than Button. The arguments are only
                    // trimmed for the blank test, so a value with surrounding spaces never
                    // matches.
                    if (string.Compare(c1.GetType().FullName, className) != 0)
                    {
                        bFound = false;
                        continue;
                    }
                }
                if (name.Trim().Length > 0)
                {
                    if (string.Compare(c1.Name, name) != 0)
                    {
                        bFound = false;
                        continue;
                    }
                }
                if (text.Trim().Length > 0)
                {
                    if (string.Compare(c1.Text, text) != 0)
                    {
                        bFound = false;
                        continue;
                    }
                }

                // Reached only when every supplied criterion matched. The first such control in
                // list order wins and later matches are ignored.
                if (bFound)
                {
                    ctrl = c1;
                    break;
                }
            }
            // Null means no control matched; this overload never throws for a missing control.
            return ctrl;
        }
        /// <summary>
        /// 查找指定的控件
        /// </summary>
        /// <param name="ctrlClassName"></param>
        /// <param name="ctrlName"></param>
        /// <param name="ctrlText"></param>
        /// <param name="ctrlDesp"></param>
        /// <returns></returns>
        public Control FindControl(string ctrlClassName, string ctrlName, string ctrlText,
            string ctrlDesp)
        {
            Control ctrl = null;
            // Matching is delegated to the three-argument overload, and its null result is turned
            // into a logged exception whose message carries ctrlDesp. Callers therefore get either
            // a non-null control or an exception.
            ctrl = FindControl(ctrlClassName, ctrlName, ctrlText);
            if (ctrl == null)
            {
                Logger.Debug("未查找到{0}！", ctrlDesp);
                throw new Exception(string.Format("未查找到{0}！", ctrlDesp));
            }
            return ctrl;
        }

        /// <summary>
        /// 查找RadioButton控件
        /// </summary>
        /// <param name="ctrlClassName"></param>
        /// <param name="ctrlName"></param>
        /// <param name="ctrlText"></param>
        /// <param name="ctrlDesp"></param>
        /// <returns></returns>
        public RadioButton FindRadioButton(string ctrlClassName,
            string ctrlName, string ctrlText, string ctrlDesp)
        {
            // Two steps can fail: there may be no match at all (exception from the four-argument
            // FindControl), or the match may be of another type (exception below). Passing a class
            // name narrows the search; without it, the first control with the given Name or Text
            // is taken even if it is not a RadioButton.
            Control ctrl = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);
            // The is test also accepts classes derived from RadioButton.
            if (ctrl is RadioButton)
            {
                return ctrl as RadioButton;
            }
            else
            {
                Logger.Debug("{0}非RadioButton实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非RadioButton实例！", ctrlDesp));
            }
        }
        /// <summary>
        /// 查找TextBox控件
        /// </summary>
        /// <param name="ctrlClassName"></param>
        /// <param name="ctrlName"></param>
        /// <param name="ctrlText"></param>
        /// <param name="ctrlDesp"></param>
        /// <returns></returns>
        public TextBox FindTextBox(string ctrlClassName,
            string ctrlName, string ctrlText, string ctrlDesp)
        {
            // Same pattern as FindRadioButton. A subclass of TextBox passes the check, but a
            // RichTextBox does not, since it derives from TextBoxBase rather than TextBox.
            Control ctrl = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);
            if (ctrl is TextBox)
            {
                return ctrl as TextBox;
            }
            else
            {
                Logger.Debug("{0}非TextBox实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非TextBox实例！", ctrlDesp));
            }
        }

        /// <summary>
        /// 查找Button控件
        /// </summary>
        /// <param name="ctrlClassName"></param>
        /// <param name="ctrlName"></param>
        /// <param name="ctrlText"></param>
        /// <param name="ctrlDesp"></param>
        /// <returns></returns>
        public Button FindButton(string ctrlClassName,
            string ctrlName, string ctrlText, string ctrlDesp)
        {
            // Same two failure points as the other typed finders; classes derived from Button pass
            // the check.
            Control ctrl = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);
            if (ctrl is Button)
            {
                return ctrl as Button;
            }
            else
            {
                Logger.Debug("{0}非Button实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非Button实例！", ctrlDesp));
            }
        }

        /// <summary>
        /// 查找Label控件
        /// </summary>
        /// <param name="ctrlClassName"></param>
        /// <param name="ctrlName"></param>
        /// <param name="ctrlText"></param>
        /// <param name="ctrlDesp"></param>
        /// <returns></returns>
        public Label FindLabel(string ctrlClassName,
            string ctrlName, string ctrlText, string ctrlDesp)
        {
            // LinkLabel derives from Label, so a matched LinkLabel is returned as a Label.
            Control ctrl = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);
            if (ctrl is Label)
            {
                return ctrl as Label;
            }
            else
            {
                Logger.Debug("{0}非Label实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非Label实例！", ctrlDesp));
            }
        }

        /// <summary>
        /// 查找DataGridView控件
        /// </summary>
        /// <param name="ctrlClassName"></param>
        /// <param name="ctrlName"></param>
        /// <param name="ctrlText"></param>
        /// <param name="ctrlDesp"></param>
        /// <returns></returns>
        public DataGridView FindDataGridView(string ctrlClassName,
            string ctrlName, string ctrlText, string ctrlDesp)
        {
            // Same pattern: a missing control or a control of another type ends in a logged
            // exception carrying ctrlDesp.
            Control ctrl = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);
            if (ctrl is DataGridView)
            {
                return ctrl as DataGridView;
            }
            else
            {
                Logger.Debug("{0}非DataGridView实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非DataGridView实例！", ctrlDesp));
            }
        }
        /// <summary>
        /// 查找ListBox
        /// </summary>
        /// <param name="ctrlClassName"></param>
        /// <param name="ctrlName"></param>
        /// <param name="ctrlText"></param>
        /// <param name="ctrlDesp"></param>
        /// <returns></returns>
        public ListBox FindListBox(string ctrlClassName,
            string ctrlName, string ctrlText, string ctrlDesp)
        {
            // CheckedListBox derives from ListBox, so it passes this check.
            Control ctrl = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);
            if (ctrl is ListBox)
            {
                return ctrl as ListBox;
            }
            else
            {
                Logger.Debug("{0}非ListBox实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非ListBox实例！", ctrlDesp));
            }
        }

        /// <summary>
        /// 查找ComboBox
        /// </summary>
        /// <param name="ctrlClassName"></param>
        /// <param name="ctrlName"></param>
        /// <param name="ctrlText"></param>
        /// <param name="ctrlDesp"></param>
        /// <returns></returns>
        public ComboBox FindComboBox(string ctrlClassName,
            string ctrlName, string ctrlText, string ctrlDesp)
        {
            // Same pattern as the other typed finders, applied to ComboBox and its subclasses.
            Control ctrl = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);
            if (ctrl is ComboBox)
            {
                return ctrl as ComboBox;
            }
            else
            {
                Logger.Debug("{0}非ComboBox实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非ComboBox实例！", ctrlDesp));
            }
        }

        /// <summary>
        /// 根据条件结合，查找符合条件的子控件
        /// </summary>
        /// <param name="parentCtrl"></param>
        /// <param name="ctrlClassName"></param>
        /// <param name="ctrlName"></param>
        /// <param name="ctrlText"></param>
        /// <param name="ctrlDesp"></param>
        /// <returns></returns>
        public Control FindChildControl(Control parentCtrl, string ctrlClassName, string ctrlName, string ctrlText, string ctrlDesp)
        {
            Control ctrlResult = null;
            // Unlike FindControl, this searches the direct children of parentCtrl at call time
            // rather than the cached list. It therefore also sees controls added after
            // construction, but never grandchildren.
            foreach (Control uc in parentCtrl.Controls)
            {
                // A null or empty criterion is skipped, but a whitespace-only one is compared as
                // it stands; FindControl, by contrast, trims before deciding. The inner Length
                // test is always true once this outer test passes.
                if (ctrlClassName != null && ctrlClassName != string.Empty)
                {
                    if (ctrlClassName.Length > 0 && uc.GetType().FullName.CompareTo(ctrlClassName) != 0)
                    {
                        continue;
                    }
                }

                if (ctrlName != null && ctrlName != string.Empty)
                {
                    if (ctrlName.Length > 0 && uc.Name.CompareTo(ctrlName) != 0)
                    {
                        continue;
                    }
                }

                if (ctrlText != null && ctrlText != string.Empty)
                {
                    if (ctrlText.Length > 0 && uc.Text.CompareTo(ctrlText) != 0)
                    {
                        continue;
                    }
                }
                // Reached only when no criterion rejected uc; the first such child in Controls
                // order is kept.
                ctrlResult = uc;
                break;
            }
            // Unlike the three-argument FindControl, this method never returns null: a missing
            // child is logged and thrown with ctrlDesp in the message.
            if (ctrlResult == null)
            {
                Logger.Debug("未查找到子控件{0}！", ctrlDesp);
                throw new Exception(string.Format("未查找到子控件{0}！", ctrlDesp));
            }
            return ctrlResult;
        }

        #endregion

        #region 查找工具项

        private void EnumMenuItemChilds(ToolStripMenuItem menuItm, List<ToolStripItem> lstOfChild)
        {
            // The menu item goes in before its drop-down contents, giving a pre-order list. Only
            // ToolStripMenuItem children are descended into, so other kinds of item nested in a
            // menu are listed without their own contents.
            lstOfChild.Add(menuItm);
            foreach (ToolStripItem s1 in menuItm.DropDownItems)
            {
                if (s1 is ToolStripMenuItem)
                {
                    EnumMenuItemChilds(s1 as ToolStripMenuItem, lstOfChild);
                }
                else
                {
                    lstOfChild.Add(s1);
                }
            }
        }

        /// <summary>
        /// 枚举所有的工具项
        /// </summary>
        /// <returns></returns>
        public List<ToolStripItem> EnumAllToolItems()
        {
            // This walks the cached control list. MenuStrip and StatusStrip derive from ToolStrip,
            // so their items are gathered here too.
            List<ToolStripItem> lstOfItm = new List<ToolStripItem>();

            //处理ToolStrip的情况
            foreach (Control c1 in lstOfCtrl)
            {
                if (c1 is ToolStrip)
                {
                    ToolStrip ts = c1 as ToolStrip;
                    foreach (ToolStripItem itm in ts.Items)
                    {
                        // Each top-level item is added before its drop-down contents. For a
                        // drop-down button holding items A and B, the list order is button, A, B.
                        lstOfItm.Add(itm);

                        // ToolStripDropDownButton, ToolStripMenuItem and ToolStripSplitButton all
                        // derive from ToolStripDropDownItem; split buttons are expanded in the next
                        // block instead, so that their items are listed once.
                        if (itm is ToolStripDropDownItem && !(itm is ToolStripSplitButton))
                        {
                            ToolStripDropDownItem tsddi = itm as ToolStripDropDownItem;
                            // Direct children that are menu items are expanded recursively through
                            // EnumMenuItemChilds; any other kind is added as a single entry.
                            foreach (ToolStripItem tsi in tsddi.DropDownItems)
                            {
                                if (tsi is ToolStripMenuItem)
                                {
                                    EnumMenuItemChilds(tsi as ToolStripMenuItem, lstOfItm);
                                }
                                else
                                {
                                    lstOfItm.Add(tsi);
                                }
                            }
                        }

                        if (itm is ToolStripSplitButton)
                        {
                            ToolStripSplitButton tssbItm = itm as ToolStripSplitButton;
                            // Same expansion as above. Here it is the only place split-button
                            // items are listed, because the previous block excludes split buttons.
                            foreach (ToolStripItem tsi in tssbItm.DropDownItems)
                            {
                                if (tsi is ToolStripMenuItem)
                                {
                                    EnumMenuItemChilds(tsi as ToolStripMenuItem, lstOfItm);
                                }
                                else
                                {
                                    lstOfItm.Add(tsi);
                                }
                            }
                        }
                    }
                }
            }

            return lstOfItm;
        }

        /// <summary>
        /// 枚举所有子项
        /// </summary>
        /// <param name="toolBar"></param>
        public List<ToolStripItem> EnumToolItems(ToolStrip toolBar)
        {
            // Same expansion as EnumAllToolItems, but for one given strip and without the cached
            // control list. It therefore works for any ToolStrip, including one that is not on
            // this form.
            List<ToolStripItem> lstOfItm = new List<ToolStripItem>();
            foreach (ToolStripItem tw in toolBar.Items)
            {
                lstOfItm.Add(tw);
                if (tw is ToolStripDropDownItem && !(tw is ToolStripSplitButton))
                {
                    ToolStripDropDownItem tsddi = tw as ToolStripDropDownItem;
                    foreach (ToolStripItem tsi in tsddi.DropDownItems)
                    {
                        if (tsi is ToolStripMenuItem)
                        {
                            EnumMenuItemChilds(tsi as ToolStripMenuItem, lstOfItm);
                        }
                        else
                        {
                            lstOfItm.Add(tsi);
                        }
                    }

                }

                // Split-button items are expanded here, as in EnumAllToolItems, because the block
                // above skips split buttons.
                if (tw is ToolStripSplitButton)
                {
                    ToolStripSplitButton tssbItm = tw as ToolStripSplitButton;
                    foreach (ToolStripItem tsi in tssbItm.DropDownItems)
                    {
                        if (tsi is ToolStripMenuItem)
                        {
                            EnumMenuItemChilds(tsi as ToolStripMenuItem, lstOfItm);
                        }
                        else
                        {
                            lstOfItm.Add(tsi);
                        }
                    }
                }
            }
            return lstOfItm;
        }

        /// <summary>
        /// 根据条件查找ToolStripItem
        /// </summary>
        /// <param name="lstOfToolItm"></param>
        /// <param name="className"></param>
        /// <param name="name"></param>
        /// <param name="text"></param>
        /// <param name="desp"></param>
        /// <param name="throwException"></param>
        /// <returns></returns>
        public ToolStripItem FindStripItem(List<ToolStripItem> lstOfToolItm,
            string className, string name, string text, string desp, bool throwException)
        {
            // Follows the same rules as the three-argument FindControl: blank criteria are
            // skipped, the rest are compared exactly, and the first match in list order is
            // returned. The list can come from EnumAllToolItems, EnumToolItems or EnumMenuItems.
            // className, name and text must be non-null.
            ToolStripItem item = null;
            bool bFound;
            foreach (ToolStripItem itm in lstOfToolItm)
            {
                bFound = true;
                if (className.Trim().Length > 0)
                {
                    if (string.Compare(itm.GetType().FullName, className) != 0)
                    {
                        bFound = false;
                        continue;
                    }
                }
                if (name.Trim().Length > 0)
                {
                    if (string.Compare(itm.Name, name) != 0)
                    {
                        bFound = false;
                        continue;
                    }
                }
                if (text.Trim().Length > 0)
                {
                    if (string.Compare(itm.Text, text) != 0)
                    {
                        bFound = false;
                        continue;
                    }
                }

                if (bFound)
                {
                    item = itm;
                    break;
                }
            }

            // With throwException false, a missing item yields null instead of a logged exception,
            // so each caller chooses which behavior it needs.
            if (item == null && throwException)
            {
                Logger.Debug("未查找到{0}!", desp);
                throw new Exception(string.Format("未查找到{0}!", desp));
            }

            return item;
        }


        /// <summary>
        /// 枚举菜单子项
        /// </summary>
        /// <param name="menu"></param>
        public List<ToolStripItem> EnumMenuItems(MenuStrip menu)
        {
            // Top-level menu items are expanded through EnumMenuItemChilds, so a File menu
            // containing Open gives the list File, Open. Items on the strip that are not menu
            // items are added without expansion.
            List<ToolStripItem> lstOfItm = new List<ToolStripItem>();
            foreach (ToolStripItem tw in menu.Items)
            {
                if (tw is ToolStripMenuItem)
                {
                    EnumMenuItemChilds(tw as ToolStripMenuItem, lstOfItm);
                }
                else
                {
                    lstOfItm.Add(tw);
                }
            }
            return lstOfItm;
        }

        #endregion
    }
}
