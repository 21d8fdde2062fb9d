/*
 * Merges trace records, rewrites grid header texts, exports a trace to a text file and switches
 * the row source to grouped view. Each label and progress bar change goes through Invoke, so the
 * work methods can run on a thread other than the one that owns the controls. Each nested worker
 * class gets the owner control and its inputs as public fields, which must be set before its
 * method runs. The small index classes hold the loop counter that the progress delegates read.
 */
using App.Grid;
using Zaltarix.SAE_J1939;
using Zaltarix.SAE_J1939.SAE_Interface;
using Zaltarix.SAE_J1939.SAE_Items;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Zaltarix.SAE_J1939_Controls.DordeRel;

public partial class Zaltarix_PGN_Tracer_Virtual : UserControl, I_CommonZaltarixControl, ISupportInitialize, I_PGN_Tracer
{
	private void ClearGridRows()
	{
		traceGrid.Rows.Clear();
	}

	private void SyncRowCount()
	{
		traceGrid.RowCount = rowCounter.RowCount;
	}

	private void SetProgressMaximum()
	{
		progressBar.Maximum = rowCounter.RowCount;
	}

	private void ReloadTrace()
	{
		InitializeGroups();
	}

	/// <summary>
	/// Clearing first keeps a repeated merge from duplicating records. Incoming records are added
	/// before internal ones, and OrderCollection then orders the combined set.
	/// </summary>
	private void MergeRecords()
	{
		statusLabel.Invoke(new Action(ShowMergingStatus));
		mergedRecords.ClearItems();
		mergedRecords.AddRange(TraceRecordItem_Collection_In);
		mergedRecords.AddRange(internalRecords);

		statusLabel.Invoke(new Action(ShowSortingStatus));
		mergedRecords.OrderCollection();
	}

	private void ShowMergingStatus()
	{
		statusLabel.Text = StringTable.GetString(39297);
	}

	private void ShowSortingStatus()
	{
		statusLabel.Text = StringTable.GetString(39336);
	}

	private void InitializeHeaderProgress()
	{
		statusLabel.Invoke(new Action(ShowHeaderStatus));
		// The maximum is the number of incoming records, not the number of grid rows.
		progressBar.Invoke(new Action(SetInputCountMaximum));
		PrepareProgressBar(progressBar);
	}

	private void ShowHeaderStatus()
	{
		statusLabel.Text = StringTable.GetString(39375);
	}

	private void SetInputCountMaximum()
	{
		progressBar.Maximum = TraceRecordItem_Collection_In.Count;
	}

	private sealed class PgnHeaderUpdater
	{
		public Zaltarix_PGN_Tracer_Virtual Owner;
		public TraceRecordFilter HeaderSource;
		public Action StatusAction;
		public Action ResetAction;

		internal void UpdateHeaderTexts()
		{
			// The `??` creates each delegate on the first call and reuses it on later calls.
			Owner.statusLabel.Invoke(StatusAction ?? (StatusAction = new Action(ShowHeaderUpdateStatus)));
			Owner.progressBar.Invoke(ResetAction ?? (ResetAction = new Action(ResetHeaderProgress)));

			// Any exception ends the pass silently. Headers already processed keep their new text,
			// and later ones keep their old text.
			try
			{
				// The index lives in a shared object so that the bound progress delegates read its
				// current value. Invoke waits for them, so they always see the index of this
				// iteration.
				HeaderIndexState state = new HeaderIndexState();
				state.Updater = this;
				state.Index = 0;

				while (state.Index < HeaderSource.GridHeaderNodes.Count)
				{
					Owner.progressBar.Invoke(new Action(state.ReportHeaderIndex));

					// A DataReference1 of another type makes this cast throw, which ends the pass
					// through the catch.
					SAE_TraceRecordItem record = (SAE_TraceRecordItem)HeaderSource.GridHeaderNodes[state.Index].DataReference1;
					if (record != null)
					{
						// The lookup uses both PGN number and source address; if m_CommonItems is
						// not a PgnFilter, the cast gives null and the catch below ends the
						// pass.
						record.InternalPGN = (Owner.m_CommonItems as PgnFilter).GetPGN_DescriptionItem_Instance(record.PGN_Number, record.SourceAddress);
					}

					// Without a description item, the acronym falls back to a table prefix
					// followed by the decimal PGN number.
					string acronym = record.InternalPGN?.Description.PGN_Acronym ?? StringTable.GetString(26463) + record.PGN_Number.ToString();

					// In hexa mode the number is formatted with a table format string and passed
					// through FormatHexaString; otherwise it is plain decimal.
					string number = Owner.HexaMode
						? CommonItems.FormatHexaString(record.PGN_Number.ToString(StringTable.GetString(5603)))
						: record.PGN_Number.ToString();

					GridTreeNode node = HeaderSource.GridHeaderNodes[state.Index];
					// The header is the acronym and the number joined by two table strings.
					node.HeaderText = acronym + StringTable.GetString(26479) + number + StringTable.GetString(26484);

					Owner.progressBar.Invoke(new Action(state.ReportHeaderIndexDone));
					state.Index++;
				}
			}
			catch (Exception)
			{
			}
		}

		internal void ShowHeaderUpdateStatus()
		{
			Owner.statusLabel.Text = StringTable.GetString(48094);
		}

		internal void ResetHeaderProgress()
		{
			Owner.progressBar.Value = 0;
			// With the maximum equal to the node count, every index from 0 to Count-1 fits the
			// bar.
			Owner.progressBar.Maximum = HeaderSource.GridHeaderNodes.Count;
		}
	}

	private sealed class HeaderIndexState
	{
		public int Index;
		public PgnHeaderUpdater Updater;

		internal void ReportHeaderIndex()
		{
			Updater.Owner.progressBar.Value = Index;
		}

		internal void ReportHeaderIndexDone()
		{
			Updater.Owner.progressBar.Value = Index;
		}
	}

	private sealed class TraceFileExporter
	{
		public Zaltarix_PGN_Tracer_Virtual Owner;
		public TraceRecordFilter TraceSource;
		public string FilePath;
		public Action StatusAction;
		public Action ResetAction;

		internal void ExportTraceToFile()
		{
			Owner.statusLabel.Invoke(StatusAction ?? (StatusAction = new Action(ShowExportStatus)));
			Owner.progressBar.Invoke(ResetAction ?? (ResetAction = new Action(ResetExportProgress)));

			// The file is overwritten rather than appended and written as UTF-16. Exceptions are
			// not caught here, but the writer is disposed on the way out.
			using (StreamWriter writer = new StreamWriter(FilePath, false, Encoding.Unicode))
			{
				// A fixed table string is written as the first line, before any record.
				writer.WriteLine(StringTable.GetString(10457));

				TraceExportIndex state = new TraceExportIndex();
				state.Exporter = this;
				state.Index = 0;

				while (state.Index < TraceSource.GridHeaderNodes.Count)
				{
					Owner.progressBar.Invoke(new Action(state.ReportExportIndex));

					SAE_TraceRecordItem record = (SAE_TraceRecordItem)TraceSource.GridHeaderNodes[state.Index].DataReference1;
					if (record != null)
					{
						string separator = StringTable.GetString(7502);
						string format = StringTable.GetString(5603);

						// Each row holds the timestamp, the CAN ID and the data length, followed
						// by exactly eight byte fields.
						string row = record.TimeStamp.ToString() + separator + record.CAN_ID.ToString() + separator + record.Data.Length.ToString();
						for (int byteIndex = 0; byteIndex < 8; byteIndex++)
						{
							// Positions past the data length stay empty. For example, 3 data bytes
							// give three formatted values and five empty fields, so every row has
							// 11 fields.
							row += separator + (record.Data.Length > byteIndex ? record.Data[byteIndex].ToString(format) : "");
						}

						writer.WriteLine(row);
					}

					// Nodes without a record write no row, but they still advance the progress
					// bar.
					state.Index++;
				}
			}
		}

		internal void ShowExportStatus()
		{
			Owner.statusLabel.Text = StringTable.GetString(48129);
		}

		internal void ResetExportProgress()
		{
			Owner.progressBar.Value = 0;
			Owner.progressBar.Maximum = TraceSource.GridHeaderNodes.Count;
		}
	}

	private sealed class TraceExportIndex
	{
		public int Index;
		public TraceFileExporter Exporter;

		internal void ReportExportIndex()
		{
			Exporter.Owner.progressBar.Value = Index;
		}
	}

	private sealed class GroupedViewSetup
	{
		public Zaltarix_PGN_Tracer_Virtual Owner;
		public List<GroupEnum_SPN> Groups;
		public Action StatusAction;
		public Action ResetAction;
		public Action ZeroAction;

		internal void ApplyGroupedView()
		{
			Owner.statusLabel.Invoke(StatusAction ?? (StatusAction = new Action(ShowGroupingStatus)));
			Owner.progressBar.Invoke(ResetAction ?? (ResetAction = new Action(ResetGroupingProgress)));

			// Groups are assigned and the progress handler is subscribed before BuildGroups, so
			// progress events raised while building reach the bar. Grouped mode is switched on
			// only after the groups exist, and then the view and the grid are refreshed.
			Owner.rowSource.Groups = Groups;
			Owner.rowSource.ProgressChanged += new SessionEventHandler(Owner.RowSource_ProgressChanged);
			Owner.rowSource.BuildGroups();
			Owner.rowSource.GroupedMode = true;
			Owner.rowSource.RefreshView();
			Owner.RefreshGrid();

			// The bar returns to zero once grouping has finished.
			Owner.progressBar.Invoke(ZeroAction ?? (ZeroAction = new Action(ZeroGroupingProgress)));
		}

		internal void ShowGroupingStatus()
		{
			Owner.statusLabel.Text = StringTable.GetString(47936);
		}

		internal void ResetGroupingProgress()
		{
			Owner.progressBar.Value = 0;
			Owner.progressBar.Maximum = Owner.rowSource.GridHeaderNodes.Count;
		}

		internal void ZeroGroupingProgress()
		{
			Owner.progressBar.Value = 0;
		}
	}

	private sealed class ProgressValueSync
	{
		public Zaltarix_PGN_Tracer_Virtual Owner;
		/// <summary>
		/// The event arguments are stored so that a parameterless delegate can apply the value to
		/// the bar.
		/// </summary>
		public ProgressEventArgs ValueSource;

		internal void SyncProgressValue()
		{
			Owner.progressBar.Value = ValueSource.Value;
		}
	}

	private sealed class TraceRecordMerger
	{
		public Zaltarix_PGN_Tracer_Virtual Owner;
		public SAE_TraceRecordItem_Collection TargetCollection;
		public SAE_TraceRecordItem_Collection SourceCollection;
		public Action StatusAction;

		internal void MergeRecordsIntoCollection()
		{
			Owner.statusLabel.Invoke(StatusAction ?? (StatusAction = new Action(ShowMergeStatus)));
			// Unlike MergeRecords, this does not clear the target, so items already in it stay and
			// are ordered together with the added records.
			TargetCollection.AddRange(Owner.TraceRecordItem_Collection_In);
			TargetCollection.AddRange(SourceCollection);
			TargetCollection.OrderCollection();
		}

		internal void ShowMergeStatus()
		{
			Owner.statusLabel.Text = StringTable.GetString(48057);
		}
	}

	private sealed partial class MergeCaptureContext
	{
		public Zaltarix_PGN_Tracer_Virtual Owner;
		public SAE_TraceRecordItem_Collection TargetCollection;
		public Action StatusAction;
		public Action ResetAction;
		public Action ZeroAction;
		public Action RefreshAction;
	}
}
