/*
 * A user control that shows a label and a drop-down of the cultures held by the
 * MultiLanguageManager singleton, and sets the manager's language when the user picks one.
 * Construction subscribes to the manager's languageChanged event and fills the list, each such
 * event refills it, and Dispose unsubscribes. The languages list holds cultures in the same order
 * as the combo items, so a selected index maps straight to a culture.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Controls.MultiLanguage
{
	/// <summary>
	/// Summary description for MLSelectLanguage.
	/// </summary>
	public class MultiLanguageSelect : System.Windows.Forms.UserControl, Evberen.Utility.MultiLanguage.IMultiLanguageRoot
	{
		private System.Windows.Forms.ComboBox cmbLanguages;
		private System.Windows.Forms.Label labelLanguage;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private EventHandler langchangedDelegate = null;

		private ArrayList languages = new ArrayList();
		/// <summary>
		/// True only while RefreshData selects an item itself, so the selection handler does not
		/// push that choice back to the manager.
		/// </summary>
		private bool internalChange = false;

		public MultiLanguageSelect()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			langchangedDelegate = new EventHandler(OnLanguageChanged);
			MultiLanguageManager.Instance.languageChanged += langchangedDelegate;
			RefreshData();
		}

		public MultiLanguageSelect(ComboBox customComboBox)
		{
			InitializeComponent();
			InitSpecialComboBox(customComboBox);

			langchangedDelegate = new EventHandler(OnLanguageChanged);
			MultiLanguageManager.Instance.languageChanged += langchangedDelegate;
			RefreshData();
		}

		private void InitSpecialComboBox(ComboBox customComboBox)
		{
			// Detaches the designer combo so only the supplied combo drives language changes from
			// here on.
			cmbLanguages.SelectedIndexChanged -= new EventHandler(cmbLanguages_SelectedIndexChanged);
			customComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			customComboBox.SelectedIndexChanged += new EventHandler(cmbLanguages_SelectedIndexChanged);
			cmbLanguages = customComboBox;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Unsubscribing drops the singleton's reference to this control, so later language
				// changes no longer refresh a disposed control.
				MultiLanguageManager.Instance.languageChanged -= langchangedDelegate;
				langchangedDelegate = null;
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void OnLanguageChanged(object sender, EventArgs e)
		{
			RefreshData();
		}

		private void cmbLanguages_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(!internalChange)
			{
				try
				{ 
					// With no selection the index is -1, the ArrayList lookup throws, and the
					// empty catch ignores it.
					MultiLanguageManager.Instance.Language = (CultureInfo)languages[cmbLanguages.SelectedIndex]; 
				}
				catch(Exception)
				{
				
				}
			}
		}

		private void RefreshData()
		{
			try
			{
				languages = new ArrayList();
				cmbLanguages.Items.Clear();
				Hashtable languageTable = MultiLanguageManager.Instance.GetLanguages();
				CultureInfo language = MultiLanguageManager.Instance.Language;
				//Populate our combobox, our languages arraylist, and select the correct item
				foreach(DictionaryEntry entry in languageTable)
				{
					// Entries that are not CultureInfo are skipped in both lists, which keeps
					// combo positions and the languages list aligned.
					if(entry.Value is CultureInfo)
					{
						CultureInfo culture = (CultureInfo)entry.Value;
						languages.Add(culture);
						int position = cmbLanguages.Items.Add(culture.NativeName + " - " + culture.EnglishName);
						if(culture.Equals(language))
						{
							// Setting SelectedIndex raises SelectedIndexChanged, and the flag
							// keeps that from setting the language again.
							internalChange = true;
							cmbLanguages.SelectedIndex = position;
							internalChange = false;
						}
					}
				}
			}
			catch(Exception)
			{
			}
		}

		private void InitializeComponent()
		{
			this.cmbLanguages = new System.Windows.Forms.ComboBox();
			this.labelLanguage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cmbLanguages
			// 
			this.cmbLanguages.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.cmbLanguages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLanguages.Location = new System.Drawing.Point(0, 16);
			this.cmbLanguages.Name = "cmbLanguages";
			this.cmbLanguages.Size = new System.Drawing.Size(112, 21);
			this.cmbLanguages.TabIndex = 3;
			this.cmbLanguages.SelectedIndexChanged += new System.EventHandler(this.cmbLanguages_SelectedIndexChanged);
			// 
			// labelLanguage
			// 
			this.labelLanguage.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.labelLanguage.Name = "labelLanguage";
			this.labelLanguage.Size = new System.Drawing.Size(112, 16);
			this.labelLanguage.TabIndex = 2;
			this.labelLanguage.Text = "Language:";
			// 
			// MultiLanguageSelect
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cmbLanguages,
																		  this.labelLanguage});
			this.Name = "MLSelectLanguage";
			this.Size = new System.Drawing.Size(112, 40);
			this.ResumeLayout(false);

		}
	}
}
