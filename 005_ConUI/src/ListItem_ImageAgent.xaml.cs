/*
 * Shows one agent as a list entry with its name, a computer icon chosen by its online state, and a
 * warning icon. The constructor and UpdateStatus both build the status icon by joining the image
 * folder path to a fixed file name, and they silently ignore any load error. A double click on the
 * background raises the selection event with the stored name and UUID. The adorner helper is
 * created only after the control has loaded, so it is null before then.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ConUI
{
	/// <summary>
	/// ListItem_ImageAgent.xaml 的互動邏輯
	/// </summary>
	public partial class ListItem_ImageAgent : UserControl
	{
		/// <summary>
		/// ImagePath is joined directly to file names, so it must end with a separator and form an
		/// absolute URI. If it doesn't, the Uri constructor throws, the catch swallows the error,
		/// and the name text stays set while the images do not.
		/// </summary>
		public ListItem_ImageAgent(string name, string UUID, string group, AgentStatus status, string ImagePath, bool bWarning)
		{
			InitializeComponent();
			_name = name;
			_UUID = UUID;
			_status = status;
			_ImagePath = ImagePath;
			_bWarning = bWarning;
			_group = group;

			try
			{

				AgentName.Text = name;
				this.ToolTip = name;
				
				BitmapImage bitmap = new BitmapImage();

				bitmap.BeginInit();
				// Every status other than Online gets the dimmed "_d" icon.
				if (ConUI.AgentStatus.Online == _status)
				{
					bitmap.UriSource = new Uri(_ImagePath + "contenticon_computer.png", UriKind.Absolute);
				}
				else
				{
					bitmap.UriSource = new Uri(_ImagePath + "contenticon_computer_d.png", UriKind.Absolute);
				}				
				bitmap.EndInit();
				Image_AgentStatus.Source = bitmap;

				//warning message

				BitmapImage bitmap2 = new BitmapImage();
				bitmap2.BeginInit();
				// The warning image source is always loaded; whether it shows depends on
				// visibility, which is set further down.
				bitmap2.UriSource = new Uri(_ImagePath + "contenticon_warning.png", UriKind.Absolute);
				bitmap2.EndInit();
				Image_Warning.Source = bitmap2;
            }
			catch (Exception)
			{
				//do nothing
			}

			// This sits outside the try, so the warning can still be made visible when an image
			// failed to load. When bWarning is false, visibility is left unchanged here.
			if (_bWarning == true)
			{
				Image_Warning.Visibility = System.Windows.Visibility.Visible;
			}
			
			this.Loaded += new RoutedEventHandler(ListItem_ImageAgent_Loaded);

		}

		void ListItem_ImageAgent_Loaded(object sender, RoutedEventArgs e)
		{
			List<string> filter_list = new List<string>();
			// Loaded can fire more than once, and each time it replaces the helper. The filter
			// list passed to the helper is empty.
			m_AdornerHelper = new AdornerHelper(this, filter_list);
		}

		#region ListItem_ImageAgent_Selected

		/// <summary>
		/// Raised with (name, UUID) when the background is double clicked; nothing happens if no
		/// handler is attached.
		/// </summary>
		public event Event_ListItem_ImageAgent_Selected mEV_ListItem_ImageAgent_Selected;

		private string _group = string.Empty;
		private string _name = string.Empty;
		private string _UUID = string.Empty;
		public AdornerHelper m_AdornerHelper;

		private AgentStatus _status;

		private bool _bWarning = false;

		private string _ImagePath = string.Empty;

		#endregion

		private void BGGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// ClickCount reaches 2 on the second press of a double click, so single clicks never
			// raise the event.
			if (e.ClickCount >= 2 && mEV_ListItem_ImageAgent_Selected != null)
			{
				mEV_ListItem_ImageAgent_Selected(_name, _UUID);
			}
		}

		private void BGGrid_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ClickCount >= 2 && mEV_ListItem_ImageAgent_Selected != null)
			{
				mEV_ListItem_ImageAgent_Selected(_name, _UUID);
			}
		}

		public string Name()
		{
			return _name;
		}

		public string UUID()
		{
			return _UUID;
		}

		public AgentStatus AgentStatus()
		{
			return _status;
		}

		public Boolean IsWarning()
		{
			return _bWarning;
		}

		/// <summary>
		/// The UUID and image path stay fixed; only the name, status and warning flag change.
		/// Unlike the constructor, this also hides the warning icon when the flag is false, so a
		/// cleared warning disappears.
		/// </summary>
		public void UpdateStatus(string name, AgentStatus status, Boolean bWarning)
		{
            _status = status;
			_bWarning = bWarning;
			_name = name;
			AgentName.Text = name;
			this.ToolTip = name;

			try
			{				
				BitmapImage bitmap = new BitmapImage();

				bitmap.BeginInit();
				if (ConUI.AgentStatus.Online == _status)
				{
					bitmap.UriSource = new Uri(_ImagePath + "contenticon_computer.png", UriKind.Absolute);
				}
				else
				{
					bitmap.UriSource = new Uri(_ImagePath + "contenticon_computer_d.png", UriKind.Absolute);
				}
				bitmap.EndInit();
				Image_AgentStatus.Source = bitmap;


				//warning message
				if (_bWarning == true)
				{
					Image_Warning.Visibility = System.Windows.Visibility.Visible;
				}
				else 
				{
					Image_Warning.Visibility = System.Windows.Visibility.Hidden;
				}
			}
			catch (Exception)
			{
				//do nothing
			}

		}

	}
}
