/*
 * Runs a pairing dialog for a set of selected agents. The constructor sends one "AgentAdd" message
 * per agent through the shared server object and subscribes to replies. MessageReceivedFromConSvc
 * handles each reply by taking the agent out of _PairList, either into the static
 * _PairSucceededList and Window1's managed list or into a failure dialog. It then runs
 * CheckPairStatus on the UI dispatcher; once _PairList is empty, that method unsubscribes, sets
 * _IsAllPaired, and either closes the window or shows the follow-up options. Until then the OK
 * button cancels pending requests, and a timer cycles a loading animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;

using System.Windows.Threading;

using CommLib;

namespace ConUI
{
	/// <summary>
	/// Window_Paring.xaml 的互動邏輯
	/// </summary>
	/// 
	public partial class Window_Paring : Window
	{

		//clients that were paired successfully
		public static SortedDictionary<string, RemoteAgentInfo> _PairSucceededList = new SortedDictionary<string, RemoteAgentInfo>();

		/// <summary>
		/// Set to true only by CheckPairStatus once every reply has arrived. It switches button_OK
		/// from cancelling to confirming and stops the animation timer.
		/// </summary>
		private bool _IsAllPaired = false;
		/// <summary>
		/// Static, so it is shared by every instance of this window. The constructor resets it,
		/// Window_Closing sets it, and each animation tick reads it to decide whether to restart.
		/// </summary>
		public static bool _IsUIClosing = false;
		private LogMgr.Log _Log;

		/// <summary>
		/// The constructor replaces this with the caller's dictionary itself rather than a copy, so
		/// removals here are visible to the caller.
		/// </summary>
		private SortedDictionary<string, RemoteAgentInfo> _PairList = new SortedDictionary<string, RemoteAgentInfo>();
		private ConRemotObj.RomoteObjClt rmtObj = null;
		private ConRemotObj.RomoteObjSvr rmobj_Svc = null;

		#region element variable
		/// <summary>
		/// Frame index for the loading animation, kept in the range 1 to 24.
		/// </summary>
		public static int iImageCounter = 0;
		#endregion

		#region element multi-language definition
		private string MUI_Pairing = "Pairing with selected clients.";
		private string MUI_PairingSuccess = "Client is successfully added.";
		private string MUI_PairingSuccess_Multi = "Client are successfully added.";
		private string MUI_SelectActions = "Grouping or deploying policy for paired client(s)";		
		private string MUI_AssignToGroup = "Assign client(s) to specific group.";
		private string MUI_DeployPolicy = "Deploy specific policy to client(s).";
		
		private string MUI_OK = "OK";
		private string MUI_Cancel = "Cancel";
		//MUI

		public void GetMUIText()
		{
			// Each default English text is overwritten by a lookup. The constructor calls this
			// before assigning any text to controls, so the looked-up strings are what appear.
			MUI_Pairing = MUISetting.GetMUIString("t_Paring");
			MUI_PairingSuccess = MUISetting.GetMUIString("t_ClientAdded");
			MUI_PairingSuccess_Multi = MUISetting.GetMUIString("t_ClientsAdded");
			MUI_SelectActions = MUISetting.GetMUIString("t_GroupingClient");		
			MUI_AssignToGroup = MUISetting.GetMUIString("t_AssignClientToGroup");
			MUI_DeployPolicy = MUISetting.GetMUIString("DeploySpecificPolicy");
			MUI_OK = MUISetting.GetMUIString("t_OK");
			MUI_Cancel = MUISetting.GetMUIString("t_Cancel");
		}


		/// <summary>
		/// The constructor also clears this list, so successes from one window last only until the
		/// next window is constructed.
		/// </summary>
		public static void ClearSucceededList()
		{
			_PairSucceededList.Clear();
		}


		#endregion

		public Window_Paring(SortedDictionary<string, RemoteAgentInfo> PairList)
		{
			InitializeComponent();
			GetMUIText();

			_PairList = PairList;

			//clear the list of the succeeded paring list
			_PairSucceededList.Clear();

			#region MUI setting

			//title
			this.Title = Window1._Caption;
			//執行緒開關
			_IsUIClosing = false;

			//log variable
			_Log = new LogMgr.Log("ConUI.txt", true);

			// rmtObj is used without a null check when subscribing, so it must be set whenever
			// PairList has entries.
			rmobj_Svc = Window1.rmobj_Server;
			rmtObj = Window1.rmtObj;

			//message
			TextBlock_Adding.Text = MUI_Pairing;
			//動畫
			iImageCounter = 1;
			BitmapImage bitmap1 = new BitmapImage();

			bitmap1.BeginInit();
			bitmap1.UriSource = new Uri(Window1._IamgePath + "Loading_01.png", UriKind.Absolute);
			bitmap1.EndInit();
			Image_Animation.Source = bitmap1;

			//設定字串
			TextBlock_Title.Text = MUI_PairingSuccess;
			TextBlock_Desc.Text = MUI_SelectActions;
			TextBlock_AddToGroup.Text = MUI_AssignToGroup;
			TextBlock_DepolyPolicy.Text = MUI_DeployPolicy;

			// While pairing, the button is labelled Cancel because clicking it aborts the pending
			// requests; CheckPairStatus relabels it OK.
			button_OK.Content = MUI_Cancel;

			#endregion

			//配對
			if (_PairList.Count > 0)
			{
				// The handler is subscribed only when there is something to pair, and
				// CheckPairStatus removes it. Removal works with a new delegate because delegates
				// compare equal by target and method.
				rmtObj.ServerMessageReceived += new EventHandler<ConRemotObj.MessageReceiveArg>(this.MessageReceivedFromConSvc);

				if (rmobj_Svc != null)
				{
					List<string> lsM = new List<string>();

					foreach (KeyValuePair<string, RemoteAgentInfo> kp in _PairList)
					{
						// Message layout is [command, key, computer name]; the key comes back as
						// msg[1] in the reply.
						lsM = new List<string>();
						lsM.Add("AgentAdd");
						lsM.Add(kp.Key);
						lsM.Add(kp.Value.ComputerName);

						try
						{
							// A failed send is logged and the agent stays in _PairList, so the
							// window keeps waiting for a reply about it.
							rmobj_Svc.SendMessageToServer(lsM);
                            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, 
                                string.Format("[Window_Pairing] Constructor(): Send pair request to ConSvc:{0}, {1}", kp.Key, kp.Value.ComputerName));
						}
						catch (Exception ex)
						{
							Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, 
                                "[Window_Pairing] Constructor(): " + ex.Message + ex.Source);
						}
					}
				}
				else
				{
					Window1._Log.WriteLog(LogMgr.LogLevel.WARN, 
                        "[Window_Pairing] Constructor(): rmobj_Svc is null");
					return;
				}

			}
			else
			{
                // With nothing selected, no request goes out and CheckPairStatus is never reached,
                // so the window stays in its pairing state showing Cancel.
                Window1._Log.WriteLog(LogMgr.LogLevel.WARN, 
                    "[Window_Pairing] Constructor(): No client selected for pairing (_PairList.Count)");
			}

		}

		#region CheckPairStatus
		/// <summary>
		/// Does nothing until _PairList is empty. Example: with two agents where one succeeds and
		/// one fails, the second reply empties the list, the success count is 1, the singular title
		/// stays, and the options appear. With zero successes the window simply closes.
		/// </summary>
		private void CheckPairStatus()
		{
			if (_PairList.Count == 0)
			{
				rmtObj.ServerMessageReceived -= new EventHandler<ConRemotObj.MessageReceiveArg>(this.MessageReceivedFromConSvc);

				_IsAllPaired = true;

				if (_PairSucceededList.Count == 0)
				{
					Close();
					return;
				}
				else if (_PairSucceededList.Count > 1)
				{
					// Exactly one success keeps the singular title set in the constructor; two or
					// more switch to the plural text.
					TextBlock_Title.Text = MUI_PairingSuccess_Multi;
				}

				//工作完成，呈現畫面
				StackPanel_Added.Visibility = System.Windows.Visibility.Visible;
				Grid_Adding.Visibility = System.Windows.Visibility.Hidden;

				TextBlock_Desc.Visibility = System.Windows.Visibility.Visible;
				CheckBox_AddToGroup.Visibility = System.Windows.Visibility.Visible;
				CheckBox_DepolyPolicy.Visibility = System.Windows.Visibility.Visible;

				button_OK.Content = MUI_OK;
				button_OK.IsEnabled = true;
			}

		}
		#endregion

		///<summary>
		///operation sequence.
		///wait for adding all the selected clients.
		///if clients could be added, the optional settings are offered:
		///1. click OK to assign the paired clients to a group and/or deploy a policy to them.
		///2. click Cancel while pairing to abort the pending pairing requests.
		///if a client is rejected, a window pops up to show that its pairing failed.
		///</summary>

		private void button_OK_Click(object sender, RoutedEventArgs e)
		{
			// Disabled at once so a second click cannot resend. Only CheckPairStatus enables it
			// again, after every reply is in.
			button_OK.IsEnabled = false;
			if (_IsAllPaired == true)
			{
				//UUIDs of the paired clients
				List<string> UUID_List = new List<string>();
				// UUIDs of all successful agents, passed to both follow-up dialogs.
				foreach (KeyValuePair<string, RemoteAgentInfo> data in _PairSucceededList)
				{
					UUID_List.Add(data.Value.UUID);
				}

				// Both dialogs are modal and run in order, group first and then policy. Either,
				// both or neither may open before the window closes.
				if (CheckBox_AddToGroup.IsChecked == true)
				{
					Window_RadioSelect wnd = new Window_RadioSelect(MsgDef.wRadioSelect.RadioSelect_AssignToGroup_Multi, UUID_List);
					wnd.ShowDialog();
				}

				if (CheckBox_DepolyPolicy.IsChecked == true)
				{
					Window_RadioSelect wnd = new Window_RadioSelect(MsgDef.wRadioSelect.RadioSelect_Policy, UUID_List);
					wnd.ShowDialog();
				}

				Close();
			}
			else
			{
				//cancel or abortpairing
				if (rmobj_Svc != null)
				{
					//abort all the pending pairing tasks
					foreach (KeyValuePair<string, RemoteAgentInfo> data in _PairList)
					{
						List<string> lsM = new List<string>();
						lsM.Add("CancelPair");
						lsM.Add(data.Key);

						try
						{
							rmobj_Svc.SendMessageToServer(lsM);
                            Window1._Log.WriteLog(LogMgr.LogLevel.DEBUG, 
                                string.Format("[Window_Pairing] button_OK_Click(): Send cancel request to ConSvc:{0}, {1}", data.Key, data.Value.ComputerName));
						}
						catch (Exception ex)
						{
                            Window1._Log.WriteLog(LogMgr.LogLevel.ERROR, 
                                "[Window_Pairing] button_OK_Click(): " + ex.Message + ex.Source);
						}
					}
				}
				else
				{
					Window1._Log.WriteLog(LogMgr.LogLevel.WARN, 
                        "[Window_Pairing] button_OK_Click(): rmobj_Svc is null");
					return;
				}
			}
		}

		///<summary>
		///handles the pairing results sent by the service
		///</summary>
		///
		public void MessageReceivedFromConSvc(object sender, ConRemotObj.MessageReceiveArg e)
		{
			// Only two-part messages in the form [status, key] are handled; other counts and
			// unknown statuses are ignored, and the outer catch swallows every error.
			try
			{
				List<string> msg = e.Message;

				if (msg.Count == 2)
				{
                    _Log.WriteLog(LogMgr.LogLevel.DEBUG, 
                        string.Format("[Window_Paring] MessageReceivedFromConSvc() - {0}, {1}", msg[0], msg[1]));

					// A reply for an agent that is no longer pending is only logged.
					if (_PairList.ContainsKey(msg[1]))
					{
						// AgentRefreshFail: paired, but its asset could not be read (AddNewAgent)
						if (msg[0].Equals("AgentAddSuccess") || msg[0].Equals("AgentRefreshFail"))
						{
							#region dealing the Remote_AgentAddSuccess message
							// The delegate does not start a thread. Dispatcher.Invoke runs it on
							// the UI thread at ApplicationIdle priority and blocks this handler
							// until it finishes.
							ThreadStart thd = new ThreadStart(delegate()
							{
								String uuid = string.Empty;
								RemoteAgentInfo _AgentInfo = null;

								//get the agent data from _PairList
								try
								{
									_AgentInfo = _PairList[msg[1]];
									uuid = _AgentInfo.UUID;
								}
								catch (Exception ex)
								{
									_Log.WriteLog(LogMgr.LogLevel.ERROR, 
                                        "[Window_Paring] MessageReceivedFromConSvc() - Remote_AgentAddSuccess (Get agent data from _PairList):" + ex.Message + ex.Source);
								}

								//move the agent to _PairSucceededList
								try
								{
                                    // Add throws on a duplicate uuid; the catch logs it and the
                                    // later steps still run.
                                    _PairSucceededList.Add(uuid, _AgentInfo);
                                    _PairList.Remove(uuid);
								}
								catch (Exception ex)
								{
                                    _Log.WriteLog(LogMgr.LogLevel.ERROR, 
                                        "[Window_Paring] MessageReceivedFromConSvc() - Remote_AgentAddSuccess (Update _PairSucceededList and _PairList):" + ex.Message + ex.Source);
								}

								//del un-manged group
								try
								{
                                    // Moves the agent from Window1's unmanaged list to its managed
                                    // list, marking it MANAGED.
                                    if (Window1._Un_Managed_AgList.ContainsKey(uuid))
									{
                                        Window1._Un_Managed_AgList.Remove(uuid);                                        
                                    }
								}
								catch (Exception ex)
								{
                                    _Log.WriteLog(LogMgr.LogLevel.ERROR,
                                        "[Window_Paring] MessageReceivedFromConSvc() - Remote_AgentAddSuccess (Remove paired agent from _Un_Managed_AgList):" + ex.Message + ex.Source);
								}

								//add to managed group
								try
								{
									// If the earlier lookup failed, _AgentInfo is null and this
									// throws; the catch logs the error and CheckPairStatus still
									// runs.
									_AgentInfo.ManagedType = Managed.MANAGED;
                                    if (!Window1._Managed_AgList.ContainsKey(uuid))
									{
                                        Window1._Managed_AgList.Add(uuid, _AgentInfo);
									}

                                    _Log.WriteLog(LogMgr.LogLevel.DEBUG, 
                                        "[Window_Paring] MessageReceivedFromConSvc() - Add paired agent to _Managed_AgList");

								}
								catch (Exception ex)
								{
                                    _Log.WriteLog(LogMgr.LogLevel.ERROR, 
                                        "[Window_Paring] MessageReceivedFromConSvc() - Add paired agent to _Managed_AgList:" + ex.Message + ex.Source);
								}

                                //success and go to the next
                                CheckPairStatus();

							});
							Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, thd);

                            _Log.WriteLog(LogMgr.LogLevel.DEBUG, 
                                "[Window_Paring] MessageReceivedFromConSvc() - Remote_AgentAddSuccess End");

							#endregion

						}
						else if (msg[0].Equals("AgentAddFailed") || msg[0].Equals("AgentAddFailed_Reject") ||
								 msg[0].Equals("AgentAddFailed_Timeout") || msg[0].Equals("AgentAddFailed_Cancel"))
						{
							#region dealing the Remote_AgentAddFailed message
							//assume the rejection will not happened in this operation.

							RemoteAgentInfo p = _PairList[msg[1]];
							// The failure path reads and removes the pending entry before
							// dispatching, so CheckPairStatus sees the reduced count.
							string uuid = p.UUID;
							string _Name = p.ComputerName;

							//remove the wrong adding list
							_PairList.Remove(uuid);

							ThreadStart thd = new ThreadStart(delegate()
							{
								//show the faied message
								List<string> list = new List<string>();
								list.Add(_Name);

								// The dialog is modal and CheckPairStatus runs only after it is
								// dismissed, so several failures produce dialogs one after
								// another.
								Window_Msg wndMsg = new Window_Msg(MsgDef.MsgEnum.Client_PairingFailed, MsgDef.MsgType.Warning, list);
								wndMsg.ShowDialog();

								CheckPairStatus();
							}
							);

							_Log.WriteLog(LogMgr.LogLevel.DEBUG, 
                                "[Window_Paring] MessageReceivedFromConSvc() - Remote_AgentAddFailed End");

							Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, thd);

							#endregion
						}
					}
					else
					{
						_Log.WriteLog(LogMgr.LogLevel.WARN, 
                            "[Window_Paring] MessageReceivedFromConSvc() - Cannot fine this agent in _PairList");
					}
				}

			}
			catch (Exception)
			{
				//do nothing...
			}
		}	

		#region animation 
		void Window_Loaded(object sender, RoutedEventArgs e)
		{

			//Timer (Animation)
			DispatcherTimer _timerAnimation = new DispatcherTimer();
			// The timer stops itself at each tick and restarts only while the window is open and
			// pairing is incomplete, so there is one frame roughly every 150 ms.
			_timerAnimation.Interval = TimeSpan.FromMilliseconds(150);
			_timerAnimation.Tick += new EventHandler((object s, EventArgs a) =>
			{
				_timerAnimation.Stop();

				//animation
				if (iImageCounter >= 1 && iImageCounter <= 24)
				{
					BitmapImage bitmap = new BitmapImage();
					bitmap.BeginInit();

					if (iImageCounter == 1)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_01.png", UriKind.Absolute);
					}
					else if (iImageCounter == 2)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_02.png", UriKind.Absolute);
					}
					else if (iImageCounter == 3)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_03.png", UriKind.Absolute);
					}
					else if (iImageCounter == 4)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_04.png", UriKind.Absolute);
					}
					else if (iImageCounter == 5)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_05.png", UriKind.Absolute);
					}
					else if (iImageCounter == 6)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_06.png", UriKind.Absolute);
					}
					else if (iImageCounter == 7)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_07.png", UriKind.Absolute);
					}
					else if (iImageCounter == 8)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_08.png", UriKind.Absolute);
					}
					else if (iImageCounter == 9)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_09.png", UriKind.Absolute);
					}
					else if (iImageCounter == 10)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_010.png", UriKind.Absolute);
					}
					else if (iImageCounter == 11)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_011.png", UriKind.Absolute);
					}
					else if (iImageCounter == 12)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_012.png", UriKind.Absolute);
					}
					else if (iImageCounter == 13)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_013.png", UriKind.Absolute);
					}
					else if (iImageCounter == 14)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_014.png", UriKind.Absolute);
					}
					else if (iImageCounter == 15)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_015.png", UriKind.Absolute);
					}
					else if (iImageCounter == 16)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_016.png", UriKind.Absolute);
					}
					else if (iImageCounter == 17)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_017.png", UriKind.Absolute);
					}
					else if (iImageCounter == 18)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_018.png", UriKind.Absolute);
					}
					else if (iImageCounter == 19)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_019.png", UriKind.Absolute);
					}
					else if (iImageCounter == 20)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_020.png", UriKind.Absolute);
					}
					else if (iImageCounter == 21)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_021.png", UriKind.Absolute);
					}
					else if (iImageCounter == 22)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_022.png", UriKind.Absolute);
					}
					else if (iImageCounter == 23)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_023.png", UriKind.Absolute);
					}
					else if (iImageCounter == 24)
					{
						bitmap.UriSource = new Uri(Window1._IamgePath + "Loading_024.png", UriKind.Absolute);
					}
					
					
					bitmap.EndInit();

					Image_Animation.Source = bitmap;

				}

				// The counter wraps around: after showing frame 24 it returns to 1, so the loop
				// repeats.
				if (iImageCounter == 24)
				{
					iImageCounter = 1;
				}
				else
				{
					iImageCounter++;
				}



				//reset the timer
				if (_IsUIClosing == false && _IsAllPaired == false)
				{
					_timerAnimation.Start();
				}
			}
			);
			
			//start to running
			_timerAnimation.Start();
		}
		#endregion

		/// <summary>
		/// The timer sees this flag at its next tick and does not restart, so at most one more
		/// frame is drawn.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//關閉timer
			_IsUIClosing = true;
		}
	}
}
