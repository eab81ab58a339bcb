/*
 * Finds Windows Forms controls and tool-strip items in one form by matching any mix of full type
 * name, Name and Text, and raises a logged exception when a required one is missing. The
 * constructor walks the whole control tree once and keeps that flattened list. FindControl and the
 * typed Find* wrappers search only this snapshot, so controls added after construction are never
 * seen. Tool-strip and menu items are not controls, so EnumAllToolItems, EnumToolItems or
 * EnumMenuItems first flatten them into a list, which is then passed to FindStripItem. In every
 * search the first entry in list order that passes all given filters wins.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuasaLor
{
    class ControlSearcher
    {
        /// <summary>
        /// Flattened snapshot of the form and every nested control, in depth-first pre-order with
        /// each parent before its children; filled once by the constructor and read by every search
        /// except FindChildControl.
        /// </summary>
        List<Control> lstOfCtrl;
        /// <summary>
        /// The form passed to the constructor, used only as the root of the walk.
        /// </summary>
        Form frmCurr = null;

        public ControlSearcher(Form frm)
        {
            frmCurr = frm;
            lstOfCtrl = new List<Control>();

            // Must run here because the searches never walk the tree themselves; with an empty
            // list every FindControl would return null.
            EnumChildControl(frmCurr);
        }

        /// <summary>
        /// Adds a control, then recurses into its Controls collection, so a form holding a panel
        /// that holds a button yields form, panel, button. Recursion depth equals the nesting depth
        /// of the form.
        /// </summary>
        void EnumChildControl(Control ctrl)
        {
            lstOfCtrl.Add(ctrl);
            foreach (Control c in ctrl.Controls)
            {
                EnumChildControl(c);
            }
        }

        /// <summary>
        /// 查找控件
        /// </summary>
        /// <param name="className">控件的全限定类名:form.GetType().FullName</param>
        /// <param name="name">控件的Name属性</param>
        /// <param name="text">控件的Text属性</param>
        /// <returns></returns>
        public Control FindControl(string className, string name, string text)
        {
            Control ret = null;
            bool matchFlag = false;

            // Each filter that is not blank must equal the control's value exactly, using
            // string.Compare, which is case-sensitive. A null, empty or whitespace-only filter is
            // skipped, so passing all three blank returns the form itself, the first entry.
            foreach (Control ctrl in lstOfCtrl)
            {
                matchFlag = true;//每次搜索都初始化

                if (null != className && className.Trim().Length > 0)
                {
                    // Compares against GetType().FullName, so the caller must give the
                    // namespace-qualified name, such as System.Windows.Forms.Button, not just
                    // Button.
                    if (string.Compare(ctrl.GetType().FullName, className) != 0)
                    {
                        matchFlag = false;
                        continue;
                    }
                }
                // The filter is trimmed only for the blank test and is compared untrimmed, so "
                // btnOK" never matches a control named btnOK.
                if (null != name && name.Trim().Length > 0)
                {
                    if (string.Compare(ctrl.Name, name) != 0)
                    {
                        matchFlag = false;
                        continue;
                    }
                }
                if (null != text && text.Trim().Length > 0)
                {
                    if (string.Compare(ctrl.Text, text) != 0)
                    {
                        matchFlag = false;
                        continue;
                    }
                }

                // Reached only after every supplied filter passed, since each mismatch jumps to
                // the next control. For example, (null, "btnOK", "OK") returns the first control
                // in tree order whose Name is btnOK and whose Text is OK.
                if (matchFlag)
                {
                    ret = ctrl;
                    break;
                }
            }

            // Null when nothing matches; callers that need a control use the four-argument
            // overload, which throws instead.
            return ret;
        }


        /// <summary>
        /// Throwing variant. ctrlDesp is used only to build the log line and the exception message,
        /// never for matching.
        /// </summary>
        public Control FindControl(string ctrlClassName, string ctrlName, string ctrlText, string ctrlDesp)
        {
            Control ctrl = FindControl(ctrlClassName, ctrlName, ctrlText);

            if (null == ctrl)
            {
                Logger.Debug("未查找到{0}！", ctrlDesp);
                throw new Exception(string.Format("未查找到{0}！", ctrlDesp));
            }

            return ctrl;
        }

        /// <summary>
        /// Same search as the throwing FindControl, followed by a type check on the first match. If
        /// a Label with the same Name comes earlier in tree order, this throws rather than looking
        /// further for a RadioButton. Subclasses of RadioButton pass the is test.
        /// </summary>
        public RadioButton FindRadioButton(string ctrlClassName, string ctrlName, string ctrlText, string ctrlDesp)
        {
            Control ctrlTmp = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);

            if (ctrlTmp is RadioButton)
            {
                return ctrlTmp as System.Windows.Forms.RadioButton;
            }
            else
            {
                Logger.Debug("{0}非RadioButton实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非RadioButton实例！", ctrlDesp));
            }
        }

        /// <summary>
        /// Same pattern as FindRadioButton: any TextBox subclass is accepted, and a match of
        /// another type raises a logged exception rather than returning null.
        /// </summary>
        public TextBox FindTextBox(string ctrlClassName, string ctrlName, string ctrlText, string ctrlDesp)
        {
            Control ctrlTmp = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);

            if (ctrlTmp is System.Windows.Forms.TextBox)
            {
                return ctrlTmp as System.Windows.Forms.TextBox;
            }
            else
            {
                Logger.Debug("{0}非TextBox实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非TextBox实例！", ctrlDesp));
            }
        }

        /// <summary>
        /// Same pattern as FindRadioButton, checked against Button.
        /// </summary>
        public Button FindButton(string ctrlClassName, string ctrlName, string ctrlText, string ctrlDesp)
        {
            Control ctrlTmp = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);

            if (ctrlTmp is System.Windows.Forms.Button)
            {
                return ctrlTmp as System.Windows.Forms.Button;
            }
            else
            {
                Logger.Debug("{0}非Button实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非Button实例！", ctrlDesp));
            }
        }

        /// <summary>
        /// Same pattern as FindRadioButton, checked against Label.
        /// </summary>
        public Label FindLabel(string ctrlClassName, string ctrlName, string ctrlText, string ctrlDesp)
        {
            Control ctrlTmp = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);

            if (ctrlTmp is System.Windows.Forms.Label)
            {
                return ctrlTmp as System.Windows.Forms.Label;
            }
            else
            {
                Logger.Debug("{0}非Label实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非Label实例！", ctrlDesp));
            }
        }

        /// <summary>
        /// Same pattern as FindRadioButton, checked against DataGridView.
        /// </summary>
        public DataGridView FindDataGridView(string ctrlClassName, string ctrlName, string ctrlText, string ctrlDesp)
        {
            Control ctrlTmp = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);

            if (ctrlTmp is System.Windows.Forms.DataGridView)
            {
                return ctrlTmp as System.Windows.Forms.DataGridView;
            }
            else
            {
                Logger.Debug("{0}非DataGridView实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非DataGridView实例！", ctrlDesp));
            }
        }

        /// <summary>
        /// Same pattern as FindRadioButton, checked against ListBox.
        /// </summary>
        public ListBox FindListBox(string ctrlClassName, string ctrlName, string ctrlText, string ctrlDesp)
        {
            Control ctrlTmp = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);

            if (ctrlTmp is System.Windows.Forms.ListBox)
            {
                return ctrlTmp as System.Windows.Forms.ListBox;
            }
            else
            {
                Logger.Debug("{0}非ListBox实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非ListBox实例！", ctrlDesp));
            }
        }

        /// <summary>
        /// Same pattern as FindRadioButton, checked against ComboBox.
        /// </summary>
        public ComboBox FindComboBox(string ctrlClassName, string ctrlName, string ctrlText, string ctrlDesp)
        {
            Control ctrlTmp = FindControl(ctrlClassName, ctrlName, ctrlText, ctrlDesp);

            if (ctrlTmp is System.Windows.Forms.ComboBox)
            {
                return ctrlTmp as System.Windows.Forms.ComboBox;
            }
            else
            {
                Logger.Debug("{0}非ComboBox实例！", ctrlDesp);
                throw new Exception(string.Format("{0}非ComboBox实例！", ctrlDesp));
            }
        }

        /// <summary>
        /// 查找父控件下面的子控件
        /// </summary>
        /// <param name="parentCtrl"></param>
        /// <param name="ctrlClassName"></param>
        /// <param name="ctrlName"></param>
        /// <param name="ctrlText"></param>
        /// <param name="ctrlDesp"></param>
        /// <returns></returns>
        public Control FindChildControl(Control parentCtrl, string ctrlClassName, string ctrlName, string ctrlText, string ctrlDesp)
        {
            Control ctrl = null;

            // Searches only the direct children of parentCtrl, not grandchildren and not the
            // cached list, so it also sees controls added after construction.
            foreach (Control child in parentCtrl.Controls)
            {
                // Unlike FindControl, a filter is skipped only when null or empty. A
                // whitespace-only filter is compared as given, and CompareTo is case-sensitive as
                // well.
                if (!string.IsNullOrEmpty(ctrlClassName))
                {
                    if (child.GetType().FullName.CompareTo(ctrlClassName) != 0)
                        continue;
                }
                if (!string.IsNullOrEmpty(ctrlName))
                {
                    if (child.Name.CompareTo(ctrlName) != 0)
                        continue;
                }
                if (!string.IsNullOrEmpty(ctrlText))
                {
                    if (child.Text.CompareTo(ctrlText) != 0)
                        continue;
                }

                ctrl = child;
                break;
            }

            // There is no null-returning form of this search: a miss always logs and throws.
            if (null == ctrl)
            {
                Logger.Debug("未查找到子控件{0}！", ctrlDesp);
                throw new Exception(string.Format("未查找到子控件{0}！", ctrlDesp));
            }

            return ctrl;
        }

        /// <summary>
        /// Appends the menu item, then its drop-down items depth-first. Only ToolStripMenuItem
        /// children are descended into; other kinds, such as separators, are added as leaves.
        /// Writes into the caller's list, so items accumulate in visit order.
        /// </summary>
        private void EnumMenuItemChilds(ToolStripMenuItem menuItm, List<ToolStripItem> lstOfChild)
        {
            lstOfChild.Add(menuItm);

            foreach (ToolStripItem childItem in menuItm.DropDownItems)
            {
                if (childItem is ToolStripMenuItem)
                {
                    EnumMenuItemChilds(childItem as ToolStripMenuItem, lstOfChild);
                }
                else
                {
                    lstOfChild.Add(childItem);
                }
            }
        }

        /// <summary>
        /// Walks every ToolStrip in the cached control list. MenuStrip and StatusStrip derive from
        /// ToolStrip, so their items are included too. Each top-level item is added before its
        /// drop-down contents.
        /// </summary>
        public List<ToolStripItem> EnumAllToolItems()
        {
            List<ToolStripItem> lstOfToolItm = new List<ToolStripItem>();

            foreach (Control ctrl in lstOfCtrl)
            {
                if (ctrl is ToolStrip)
                {
                    ToolStrip ts = ctrl as ToolStrip;

                    foreach (ToolStripItem tsi in ts.Items)
                    {
                        lstOfToolItm.Add(tsi);

                        // The top-level item was already added above, so only its children are
                        // expanded here, with nested menus handed to EnumMenuItemChilds.
                        if (tsi is ToolStripDropDownItem && !(tsi is ToolStripSplitButton))
                        {
                            ToolStripDropDownItem tmpTDDI = tsi as ToolStripDropDownItem;
                            foreach (ToolStripItem childTSI in tmpTDDI.DropDownItems)
                            {
                                if (childTSI is ToolStripMenuItem)
                                {
                                    EnumMenuItemChilds(childTSI as ToolStripMenuItem, lstOfToolItm);
                                }
                                else
                                {
                                    lstOfToolItm.Add(childTSI);
                                }
                            }
                        }

                        if (tsi is ToolStripSplitButton)
                        {
                            ToolStripSplitButton tmpTSB = tsi as ToolStripSplitButton;
                            foreach (ToolStripItem childTSI in tmpTSB.DropDownItems)
                            {
                                if (childTSI is ToolStripMenuItem)
                                {
                                    EnumMenuItemChilds(childTSI as ToolStripMenuItem, lstOfToolItm);
                                }
                                else
                                {
                                    lstOfToolItm.Add(childTSI);
                                }
                            }
                        }
                    }
                }
            }

            return lstOfToolItm;
        }


        /// <summary>
        /// Same flattening as EnumAllToolItems, but for one given tool strip, which need not belong
        /// to the cached form.
        /// </summary>
        public List<ToolStripItem> EnumToolItems(ToolStrip toolBar)
        {
            List<ToolStripItem> lstOfToolItm = new List<ToolStripItem>();

            foreach (ToolStripItem tsi in toolBar.Items)
            {
                lstOfToolItm.Add(tsi);

                if (tsi is ToolStripDropDownItem && !(tsi is ToolStripSplitButton))
                {
                    ToolStripDropDownItem tmpTDDI = tsi as ToolStripDropDownItem;
                    foreach (ToolStripItem childTSI in tmpTDDI.DropDownItems)
                    {
                        if (childTSI is ToolStripMenuItem)
                        {
                            EnumMenuItemChilds(childTSI as ToolStripMenuItem, lstOfToolItm);
                        }
                        else
                        {
                            lstOfToolItm.Add(childTSI);
                        }
                    }
                }

                if (tsi is ToolStripSplitButton)
                {
                    ToolStripSplitButton tmpTSB = tsi as ToolStripSplitButton;
                    foreach (ToolStripItem childTSI in tmpTSB.DropDownItems)
                    {
                        if (childTSI is ToolStripMenuItem)
                        {
                            EnumMenuItemChilds(childTSI as ToolStripMenuItem, lstOfToolItm);
                        }
                        else
                        {
                            lstOfToolItm.Add(childTSI);
                        }
                    }
                }
            }

            return lstOfToolItm;
        }

        /// <summary>
        /// Applies the same filter rules as FindControl to an already flattened list: each
        /// non-blank className, name or text must match exactly, and the first match in list order
        /// is returned.
        /// </summary>
        public ToolStripItem FindStripItem(List<ToolStripItem> lstOfToolItm, string className, string name, string text, string desp, bool throwException)
        {
            ToolStripItem tsi = null;
            bool matchFlag = false;

            foreach (ToolStripItem item in lstOfToolItm)
            {
                matchFlag = true;//每次搜索都初始化

                if (null != className && className.Trim().Length > 0)
                {
                    if (string.Compare(item.GetType().FullName, className) != 0)
                    {
                        matchFlag = false;
                        continue;
                    }
                }
                if (null != name && name.Trim().Length > 0)
                {
                    if (string.Compare(item.Name, name) != 0)
                    {
                        matchFlag = false;
                        continue;
                    }
                }
                if (null != text && text.Trim().Length > 0)
                {
                    if (string.Compare(item.Text, text) != 0)
                    {
                        matchFlag = false;
                        continue;
                    }
                }

                if (matchFlag)
                {
                    tsi = item;
                    break;
                }
            }

            // With throwException false a miss returns null instead of logging and throwing, so
            // callers can probe for optional items.
            if (null == tsi && throwException)
            {
                Logger.Debug("未查找到{0}!", desp);
                throw new Exception(string.Format("未查找到{0}!", desp));
            }

            return tsi;
        }

        /// <summary>
        /// Top-level menu items are expanded recursively through EnumMenuItemChilds. Other
        /// top-level items are added without looking into any drop-down they may have.
        /// </summary>
        public List<ToolStripItem> EnumMenuItems(MenuStrip menu)
        {
            List<ToolStripItem> lstOfTSI = new List<ToolStripItem>();

            foreach (ToolStripItem tsi in menu.Items)
            {
                if (tsi is ToolStripMenuItem)
                {
                    EnumMenuItemChilds(tsi as ToolStripMenuItem, lstOfTSI);
                }
                else
                {
                    lstOfTSI.Add(tsi);
                }
            }

            return lstOfTSI;
        }
    }
}
