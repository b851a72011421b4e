using System;
using System.Collections;
using System.Windows.Forms;

namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
	/// <summary>
	/// シンプルなリストビューコントロール用ソート処理クラスです。
	/// </summary>
	public class SimpleListViewComparer : IComparer
	{
		private int m_Column;
		private bool m_Ascending = true;

		public SimpleListViewComparer()
		{
		}

		/// <summary>
		/// 比較対象とする列
		/// <remarks>
		/// メンバ変数値と異なる値を設定した場合には昇降順をリセット、
		/// 同じ値を設定した場合には昇降順を入れ替えます。
		/// </remarks>
		/// </summary>
		public int Column
		{
			get
			{
				return this.m_Column;
			}
			set
			{
				// Setting the same column again flips the sort order; a new column starts
				// ascending.
				if (this.m_Column == value) {
					this.m_Ascending = !this.m_Ascending;
				}
				else {
					this.m_Column = value;
					this.m_Ascending = true;
				}
			}
		}

		/// <summary>
		/// IComparerを実装して、2つの ListViewItem の比較を行います。
		/// </summary>
		/// <param name="inLhs">比較の対象となる最初の ListViewItem。</param>
		/// <param name="inRhs">比較の対象となる 2 つ目の ListViewItem。</param>
		/// <returns>
		///		0より大きい場合lhsの値がrhsの値より大きいと判定されます。
		///		0の場合lhsの値とrhsの値は等しいと判定されます。
		///		0より小さい場合lhsの値がrhsより小さいと判定されます。
		/// </returns>
		public int Compare(object inLhs, object inRhs)
		{
			int ret = 0;

			//どちらもいないならおんなじです。
			if (inLhs == null && inRhs == null) {
				ret = 0;
			}
			//lhsのみnullなら小さいと判定する
			else if (inLhs == null) {
				ret = -1;
			}
			//rhsのみnullなら大きいと判定する
			else if (inRhs == null) {
				ret = 1;
			}
			//両方とも非NULLならちゃんと調べます。
			else {
				// Items must be ListViewItem and have a subitem at m_Column, or the cast or the
				// index throws.
				string lhs = ((ListViewItem)inLhs).SubItems[this.m_Column].Text;
				string rhs = ((ListViewItem)inRhs).SubItems[this.m_Column].Text;
				// This is a culture-aware text comparison, so numbers sort as text: "10" comes
				// before "9".
				ret = String.Compare(lhs, rhs) * (m_Ascending ? 1 : -1);
			}

			return ret;
		}
	}
}
