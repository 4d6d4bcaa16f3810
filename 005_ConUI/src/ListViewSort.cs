/*
 * Non-generic comparer that also carries a settable sort key name and sort direction.
 */
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using LogMgr;

namespace ConUI
{
	public interface IListViewCustomComparer : IComparer
	{
		string SortBy { get; set; }
		ListSortDirection SortDirection { get; set; }
	}
}
