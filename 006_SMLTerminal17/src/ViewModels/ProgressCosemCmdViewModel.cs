#region Imports

using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows;
using Caliburn.Micro;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Threading;

#region Project specific

using Ralvenor.Fennedor.Drivers.SML.Data;
using Ralvenor.Fennedor.Drivers.SML.Cosem.Models;
using Ralvenor.Fennedor.Drivers.SML.Cosem;

using SMLTerminal17.Interfaces;
using SMLTerminal17.Messages;
using SMLTerminal17.Models;
using SMLTerminal17.Properties;
using System.Text;

#endregion

#endregion

namespace SMLTerminal17.ViewModels
{
	/// <summary>
	/// The ProgressCosemCmdViewModel display the request and resonses of grid cosem commnds.
	/// For the presentation of the reponses the ProgressCosemCmdResponseView and ProgressCosemCmdResponseViewModel are used.
	/// The workflow has changed, no sync with responses is currently required.
	/// </summary>
	[Export(typeof(ProgressCosemCmdViewModel))]
	public class ProgressCosemCmdViewModel : Caliburn.Micro.PropertyChangedBase
	{
		#region Import context

		private ICommandService _CommandService;

		protected IEventAggregator _EventAggregator;

		#endregion

		#region Public attributes

		private string _ISOLanguage;

		private IObservableCollection<CmdIOItem> _IOItems;

		private CmdIOItem _SelectedIOItem;

		#endregion

		#region Constructors

		[ImportingConstructor]
		public ProgressCosemCmdViewModel(ICommandService commandService,
			IEventAggregator eventAggregator)
			: base()
		{
			_CommandService = commandService;
			_CommandService.CommandCosemDataEvent += CommandCosemDataHandler;
			// The lower-case two-letter language is captured once, at construction.
			_ISOLanguage = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower();
			_EventAggregator = eventAggregator;
		}

		#endregion

		#region Private / event handling

		/// <summary>
		/// Requests open a new entry per access type; responses attach their values to the entry
		/// with the same RunId.
		/// </summary>
		private void CommandCosemDataHandler(object sender, CommandServiceEventArgs e)
		{
			var cmd = e.CosemCommand;

			if (e.IsRequest)
			{
				// Clearing the selection first keeps the new request from joining a stale
				// selection.
				SelectedIOItem = null;

				if (e.CosemAccess == CosemAccessTypes.Read)
				{
					// The header value row is always first in ValueList, so the list shows object,
					// header and class before any field.
					var newItem = new CmdIOItem()
					{
						RunId = cmd.RunId,
						IOType = CmdIOItem.IOTypes.Request,
						AccessType = e.CosemAccess,
						Header = cmd.Header,
						Obis = cmd.Obis,
					};

					// Header; we show in value list as first line
					newItem.ValueList.Add(new CmdIOItemValue(OvertakeServerId)
					{
						Name = cmd.Obis,
						Value = cmd.Header,
						Tag = $"CL: {cmd.ClassId}-{cmd.Version}",
						IsHeader = true,
					});

					AddToIOItems(newItem);
				}
				else if (e.CosemAccess == CosemAccessTypes.Write)
				{
					var newItem = new CmdIOItem()
					{
						RunId = cmd.RunId,
						IOType = CmdIOItem.IOTypes.Request,
						AccessType = e.CosemAccess,
						Header = cmd.Header,
						Obis = cmd.Obis,
					};

					// Header; we show in value list as first line
					newItem.ValueList.Add(new CmdIOItemValue(OvertakeServerId)
					{
						Name = cmd.Obis,
						Value = cmd.Header,
						Tag = $"CL: {cmd.ClassId}-{cmd.Version}",
						IsHeader = true,
					});

					foreach (var attr in cmd.Attributes)
					{
						// Only attributes the command may write are listed; read-only attributes
						// have no value to send.
						if (attr.Access == AccessTypes.w || attr.Access == AccessTypes.rw)
						{
							foreach (var field in attr.Fields)
							{
								newItem.ValueList.Add(new CmdIOItemValue(OvertakeServerId)
								{
									Name = field.Name,
									Value = field.Value,
								});
							}
						}
					}

					AddToIOItems(newItem);
				}
				else if (e.CosemAccess == CosemAccessTypes.Action)
				{
					var newItem = new CmdIOItem()
					{
						RunId = cmd.RunId,
						IOType = CmdIOItem.IOTypes.Request,
						AccessType = e.CosemAccess,
						Header = cmd.Header,
						Obis = cmd.Obis,
					};

					// Header; we show in value list as first line
					newItem.ValueList.Add(new CmdIOItemValue(OvertakeServerId)
					{
						Name = cmd.Obis,
						Value = cmd.Header,
						Tag = $"CL: {cmd.ClassId}-{cmd.Version}",
						IsHeader = true,
					});

					// Actions list only the fields of the selected method attribute.
					foreach (var field in cmd.SelectMethodAttribute.Fields)
					{
						newItem.ValueList.Add(new CmdIOItemValue(OvertakeServerId)
						{
							Name = field.Name,
							Value = field.Value,
						});
					}

					AddToIOItems(newItem);
				}
			}
			else // response
			{
				// per archtecture we can do that only as part of a request has been faced

				var ioItem = IOItems.Where(r => r.RunId == cmd.RunId).FirstOrDefault();
				// No matching request entry, for example because it was truncated or the list was
				// cleared, so the response gets its own entry.
				if (ioItem == null)
				{
					ioItem = new CmdIOItem()
					{
						RunId = cmd.RunId,
						IOType = CmdIOItem.IOTypes.Response,
						AccessType = e.CosemAccess,
						Header = "Resultat", // No header for responses, results serve for this purpose
						Obis = cmd.Obis,
					};

					AddToIOItems(ioItem);

				}

				// a value with the new server id was not regarded unintendedly for requests
				foreach (var consolidatedValue in cmd.ConsolidatedValues)
				{
					// Only answers to the server id object get their tag reformatted; the byte
					// comparison needs cmd.Obis to hold exactly these six bytes.
					if ( Enumerable.SequenceEqual(cmd.Obis, _ObisServerId) )
					{
						// Value format changes 'on demand'
						consolidatedValue.Tag = SMLData.FormatServerID(consolidatedValue.Tag);
					}

					ioItem.ValueList.Add(new CmdIOItemValue(OvertakeServerId)
					{
						Name = consolidatedValue.Name,
						Value = consolidatedValue.Value,
						Tag = consolidatedValue.Tag,
					});
				}

				// The last entry is selected, not ioItem, because the response may have joined an
				// earlier request entry that is no longer last.
				SelectedIOItem = IOItems[IOItems.Count - 1];
			}

		} // CommandCosemDataHandler

		/// <summary>
		/// Takes over a new server id into the settings and notifies the main controller.
		/// </summary>
		/// <param name="newServerId"></param>
		private void OvertakeServerId(string newServerId)
		{
			// ui
			Settings.Default.ProtServerIDHex = newServerId;
			// MainController
			_EventAggregator.BeginPublishOnUIThread(new AppToolSettingsMessage(AppToolSettingsMessage.ToolSettingsChangedType.ServerId, newServerId));
		}

		/// <summary>
		/// Ensures that out of a given amount of maximum ListBoxItems earlier items will bee truncated.
		/// </summary>
		/// <param name="item"></param>
		private void AddToIOItems(CmdIOItem item)
		{
			// With a limit of 100 and 100 items held, 100 - 100 + 1 = 1 oldest item is dropped, so
			// the list holds the limit after the add. The Math.Min caps removals at Count; a limit
			// of zero or less empties the list before the add, so one item always stays.
			var nTruncate = Math.Min(IOItems.Count - Settings.Default.AppCosemWindowItemsMax + 1, IOItems.Count);

			if (nTruncate > 0)
			{
				for (int i = 0; i < nTruncate; i++)
				{
					IOItems.RemoveAt(0);
				}
			}

			IOItems.Add(item);
		}

		#endregion

		#region Public interface

		public IObservableCollection<CmdIOItem> IOItems
		{
			get
			{
				// Lazily created so that bindings and handlers never see a null collection.
				if (_IOItems == null)
				{
					_IOItems = new BindableCollection<CmdIOItem>();
				}

				return _IOItems;
			}

			set
			{
				_IOItems = value;
				// Setting a new collection replaces the list wholesale; the change notice rebinds
				// the view.
				NotifyOfPropertyChange(() => IOItems);
			}
		}

		public CmdIOItem SelectedIOItem
		{
			get
			{
				return _SelectedIOItem;
			}

			set
			{
				_SelectedIOItem = value;
				NotifyOfPropertyChange(() => SelectedIOItem);
			}
		}

		/// <summary>
		/// Copies to the clipboard the senctence from the reception window with an actual cosem command.
		/// </summary>
		public void CopySelectedIOItems()
		{
			var buf = new StringBuilder();
			// Only entries flagged IsSelected are copied, in list order, one per line with CRLF
			// endings.
			foreach (CmdIOItem item in IOItems.Where(s => s.IsSelected))
			{
				buf.AppendFormat("{0}\r\n" , item.ToString());
			}

			// Clipboard access goes through the WPF Clipboard class, which needs an STA thread.
			Clipboard.Clear();

			Clipboard.SetText(buf.ToString());
		}

		/// <summary>
		/// Clears the contents of the cosem request and reponse list
		/// </summary>
		public void ClearAllListEntries()
		{
			IOItems.Clear();
			// Clear already raises a collection reset; this extra notice also refreshes bindings
			// to the property itself.
			NotifyOfPropertyChange(() => IOItems);
		}

		#endregion

		#region Ressources 

		// Without \0
		static private byte[] _ObisServerId = new byte[] { 1, 0, 96, 1, 0, 255 };

		#endregion
	}
}
