/*
 * Shows a drop-down list in a property grid so the user can pick a color scheme by name. EditValue
 * gets the editor service, fills a borderless ListBox from
 * ColorSchemeTypeConverter.GetColorNames() and preselects the entry that matches the current
 * value. It then hands the list to DropDownControl, which does not return until the drop-down
 * closes. A click closes it through ListClick, which relies on m_clEdSvc still being set, so both
 * fields are cleared only afterwards. The selected item's number is returned, or the incoming
 * value if nothing is selected.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

using Ixlavik.TouchPanel2V20.BusinessLogic;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// ColorSchemeのPropertyに対してUITypeEditorを実装するクラス.
	/// </summary>
	public class ColorSchemeEditor: UITypeEditor
	{
		#region メンバ変数

		private ListBox m_clList = null;

		private IWindowsFormsEditorService m_clEdSvc = null;

		#endregion

		#region コンストラクタ
		public ColorSchemeEditor()
			: base() {}
		#endregion

		#region Public メソッド
		//Edit Style
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext ctxt) 
		{
			// DropDown makes the grid show an arrow button that calls EditValue.
			return UITypeEditorEditStyle.DropDown;
		}

		// Edit Value
		public override object EditValue( ITypeDescriptorContext ctxt, IServiceProvider provider, object value )
		{
			//Service取得
			m_clEdSvc = null;
			if ( provider != null )
				m_clEdSvc = (IWindowsFormsEditorService)provider.GetService( typeof( IWindowsFormsEditorService ));

			// Without the service, for example when provider is null, the value passes through
			// unchanged.
			if ( m_clEdSvc != null )
			{
				//ListBoxを作る
				m_clList = new ListBox();
				m_clList.Name = "ColorSchemeList";
				m_clList.BorderStyle = BorderStyle.None;

				string[] astrColorNames = ColorSchemeTypeConverter.GetColorNames();

				for ( short swLoop = 0; swLoop < astrColorNames.Length; swLoop++ )
				{
					// Unnamed entries are skipped unless they hold the current value, so a current
					// value of 3 with a null name still appears, shown as "3".
					if ( astrColorNames[swLoop] != null || (value is ushort && (ushort)value == swLoop) )
					{
						int iListIndex = m_clList.Items.Add(new ColorSchemeItem(swLoop, astrColorNames[swLoop]));
						// The value arrives boxed as ushort and is unboxed as ushort; "is ushort"
						// must not be widened without changing the cast.
						if (value is ushort && (ushort)value == swLoop)
						{
							m_clList.SelectedIndex = iListIndex;
						}
					}
				}

				m_clList.Click += new EventHandler( ListClick );
				// The Click handler must be attached before this blocking call.
				m_clEdSvc.DropDownControl( m_clList );

				if ( m_clList.SelectedItem != null )
				{
					value = ((ColorSchemeItem)m_clList.SelectedItem).ColorScheme;
				}

				//ローカル変数をクリアする
				m_clEdSvc = null;
				m_clList = null;
			}
			return value;
		}
		#endregion
		#region Private メソッド

		/// <summary>
		/// ProeprtyGridのドロップダウンエディターのクリックイベント.
		/// </summary>
		/// <param name="sender">送信元</param>
		/// <param name="e">イベント引数</param>
		private void ListClick(object sender, EventArgs e)
		{
			if ( m_clEdSvc != null )
				m_clEdSvc.CloseDropDown();
		}
		#endregion

		#region インナークラス
		/// <summary>
		/// コンボボックスに記入された項目
		/// </summary>
		private class ColorSchemeItem
		{
			#region コンストラクタ
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="swScheme">色情報</param>
			/// <param name="strName">色情報の名前</param>
			public ColorSchemeItem(short swScheme, string strName)
			{
				m_swScheme = swScheme;
				m_strName  = strName;
			}
			#endregion

			#region メソッド
			/// <summary>
			/// Propertyの取得するメソッド
			/// </summary>
			public short ColorScheme
			{ 
				get
				{
					return m_swScheme;
				}
			}

			/// <summary>
			/// PropertyGridに表示する文字を返すメソッド
			/// </summary>
			/// <returns>PropertyGridに表示する文字</returns>
			public override string ToString()
			{
				// Unnamed entries fall back to the scheme number as their label.
				if ( m_strName != null )
					return m_strName;
				else
					return m_swScheme.ToString();
			}
			#endregion

			#region メンバ変数
			/// <summary>
			/// 色情報
			/// </summary>
			private short  m_swScheme = 0;

			/// <summary>
			/// 色情報の名前
			/// </summary>
			private string m_strName  = null;
			#endregion
		}
		#endregion
	}
}
