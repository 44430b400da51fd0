/*
 * Keeps a typed list of buttons in step with the bottom button bar panel of a DialogApplication.
 * Each add, insert, remove or index assignment also adds the button to, or removes it from, the
 * panel's controls, and then lays out all buttons again. Layout gives each button the
 * application's ButtonSizes and lines them up from right to left along the bar, centred
 * vertically. Every constructor takes the owning DialogApplication, and its panel is used at once
 * by the range constructors. A nested enumerator lets callers iterate the list as Button objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Evberen.Controls.CooperateDesign.DialogApp
{
    [Serializable()]
    public class ButtonsCollection : CollectionBase
    {
        /// <summary>
        /// Owner whose PanelBottomButtonBar hosts the buttons and whose ButtonSizes sets their size
        /// during layout.
        /// </summary>
        private DialogApplication dialogApplication;

        public ButtonsCollection(DialogApplication dialogApplication)
        {
            this.dialogApplication = dialogApplication;
        }

        public ButtonsCollection(DialogApplication dialogApplication, ButtonsCollection val)
        {
            this.dialogApplication = dialogApplication;
            this.AddRange(val);
        }

        public ButtonsCollection(DialogApplication dialogApplication, Button[] val)
        {
            this.dialogApplication = dialogApplication;
            this.AddRange(val);
        }

        public Button this[int index]
        {
            get
            {
                return (Button)List[index];
            }
            set
            {
                // The old button is taken off the panel first, so a replaced slot leaves no stale
                // control on the bar.
                if (List[index] != null)
                {
                    dialogApplication.PanelBottomButtonBar.Controls.Remove((Button)List[index]);
                }
                List[index] = value;
                dialogApplication.PanelBottomButtonBar.Controls.Add(value);
                this.ReorganizeButtons(dialogApplication.ButtonSizes);
            }
        }

        public void ReorganizeButtons(Size size)
        {
            // This foreach uses the typed ButtonEnumerator. Each button gets the same size and
            // stays pinned to the top-right corner when the bar is resized.
            foreach (Button button in this)
            {
                button.Size = size;
                button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            }

            // Placement starts 16 pixels in from the bar's right edge. For example, a
            // 40-pixel-high bar with 23-pixel buttons gives middle = 17 / 2 = 8 by integer
            // division.
            int right = dialogApplication.PanelBottomButtonBar.Width - 16;
            int middle = (dialogApplication.PanelBottomButtonBar.Height - size.Height) / 2;

            // The loop walks backwards so the last button in the list sits rightmost. With a
            // 400-wide bar and 75-wide buttons, right starts at 384: the last button gets Left
            // 309, right drops to 301, and the one before it gets Left 226, leaving an 8-pixel
            // gap.
            for (int i = Count - 1; i >= 0; i--)
            {
                this[i].Left = right - this[i].Width;
                right -= 8;
                right -= this[i].Width;
                this[i].Top = middle;
            }
        }

        /// <summary>
        /// Returns the index that the underlying list assigns, then lays out all buttons including
        /// the new one.
        /// </summary>
        public int Add(Button val)
        {
            dialogApplication.PanelBottomButtonBar.Controls.Add(val);
            int resultado = List.Add(val);
            ReorganizeButtons(dialogApplication.ButtonSizes);
            return resultado;

        }

        public void AddRange(Button[] val)
        {
            for (int i = 0; i < val.Length; i++)
            {
                dialogApplication.PanelBottomButtonBar.Controls.Add(val[i]);
                this.Add(val[i]);
                ReorganizeButtons(dialogApplication.ButtonSizes);
            }
        }

        public void AddRange(ButtonsCollection val)
        {
            for (int i = 0; i < val.Count; i++)
            {
                dialogApplication.PanelBottomButtonBar.Controls.Add(val[i]);
                this.Add(val[i]);
                ReorganizeButtons(dialogApplication.ButtonSizes);
            }
        }

        public bool Contains(Button val)
        {
            return List.Contains(val);
        }

        public void CopyTo(Button[] array, int index)
        {
            List.CopyTo((Array)array, index);
        }

        public int IndexOf(Button val)
        {
            return List.IndexOf(val);
        }

        /// <summary>
        /// Screen order follows list order, so inserting at index 0 places the button leftmost on
        /// the bar.
        /// </summary>
        public void Insert(int index, Button val)
        {
            dialogApplication.PanelBottomButtonBar.Controls.Add(val);
            List.Insert(index, val);
            ReorganizeButtons(dialogApplication.ButtonSizes);
        }

        new public ButtonEnumerator GetEnumerator()
        {
            return new ButtonEnumerator(this);
        }

        /// <summary>
        /// The button leaves both the panel and the list, and the remaining buttons shift right to
        /// close the gap.
        /// </summary>
        public void Remove(Button val)
        {
            dialogApplication.PanelBottomButtonBar.Controls.Remove(val);
            List.Remove(val);
            ReorganizeButtons(dialogApplication.ButtonSizes);
        }

        public class ButtonEnumerator : IEnumerator
        {
            IEnumerator baseEnumerator;
            IEnumerable temp;
            /// <summary>
            /// Casting to IEnumerable reaches the CollectionBase enumerator rather than the hiding
            /// GetEnumerator above, so construction does not call back into this class.
            /// </summary>
            public ButtonEnumerator(ButtonsCollection mappings)
            {
                this.temp = (IEnumerable)(mappings);
                this.baseEnumerator = temp.GetEnumerator();
            }
            public Button Current
            {
                get
                {
                    return (Button)(baseEnumerator.Current);
                }
            }
            object IEnumerator.Current
            {
                get
                {
                    return baseEnumerator.Current;
                }
            }
            public bool MoveNext()
            {
                return baseEnumerator.MoveNext();
            }
            public void Reset()
            {
                baseEnumerator.Reset();
            }
        }
    }
}
