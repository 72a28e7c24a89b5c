/*
 * Edits one record of a repeating record list on a form, working on a clone so that changes apply
 * only when Done runs. A new record is cloned from the list's template and appended with the next
 * sort order. For an existing record, the clone's sections are copied back onto the original. Done
 * and Delete renumber the list's sort orders from zero, and for schemas below the inline-sections
 * minimum they also rewrite field ids from each record's position.
 */
using JalneTia.Extensions;
using JalneTia.Models.Forms;
using JalneTia.Models.Forms.Enumeration;

namespace JalneTia
{
	public class FormRecordDetailViewModel : ViewModel
	{
		private FormRecord _originalRecord;
		private FormRecord _record;
		private FormRecordListElement _recordList;

		public int SchemaVersion { get; }
		
		public override bool IsDetailView => true;

		public bool IsNew { get; }

		public bool CanDelete { get; }

		public FormRecord Record
		{
			get => _record;
			set => SetProperty(ref _record, value);
		}

		public FormRecordListElement RecordList
		{
			get => _recordList;
			set => SetProperty(ref _recordList, value);
		}

		public string TitleLabel { get; set; }

		public FormStateManager FormStateManager { get; private set; }

		public FormRecordDetailViewModel(IWorkspace workspace, FormRecordListElement recordList, FormRecord record, string titleLabel, FormStateManager formStateManager, int schemaVersion, FormLayoutMode formLayoutMode) : base(workspace)
		{
			SchemaVersion = schemaVersion;
			_originalRecord = record;
			TitleLabel = titleLabel;

			FormStateManager = formStateManager;

			RecordList = recordList;

			IsNew = record == null;
			CanDelete = !IsNew && formStateManager.CanUpdateForm;

			// In the inline-sections layout, the last remaining record cannot be deleted.
			if (CanDelete && formLayoutMode == FormLayoutMode.InlineSections && recordList.Records.Count() == 1)
			{
				CanDelete = false;
			}

			InitRecord(record);
		}

		private void InitRecord(FormRecord record)
		{
			Record = FormHelper.CloneRecord(IsNew ? RecordList.RecordTemplate : record);

			if (IsNew)
			{
				// For example, sort orders 0, 1, 4 give the new record 5, and an empty list gives
				// 0.
				var sortOrder = RecordList.Records.Any() ? RecordList.Records.Max(r => r.SortOrder) + 1 : 0;
				Record.SortOrder = sortOrder;
			}																																																																				
		}

		public void DismissView()
		{
			CloseView();
		}

		public async void Cancel()
		{
			DismissView();
		}

		public void Done()
		{
			if (IsNew)
			{
				RecordList.Records.Add(Record);

				AdjustRecordListSortOrder();
			}
			else
			{
				// Only Sections is copied back; any other change made to the clone is discarded.
				_originalRecord.Sections = Record.Sections;
			}

			DismissView();
		}

		public void Delete()
		{
			if (RecordList.Records.Contains(_originalRecord))
			{
				RecordList.Records.Remove(_originalRecord);
			}

			AdjustRecordListSortOrder();

			DismissView();
		}

		/// <summary>
		/// Renumbers records by their current order, so for example sort orders 0, 2, 5 become 0,
		/// 1, 2.
		/// </summary>
		private void AdjustRecordListSortOrder()
		{
			var orderedRecords = RecordList.Records.OrderBy(r => r.SortOrder);
			for (int i = 0; i < orderedRecords.Count(); i++)
			{
				var @record = orderedRecords.ItemAtIndex(i);

				@record.SortOrder = i;

				if (SchemaVersion < AppSettings.FormsInlineSectionsMinimumSchemaVersion)
				{
					AdjustFieldId(@record);
				}
			}
		}

		private void AdjustFieldId(FormRecord @record)
		{
			var elements = @record.Sections.SelectMany(section => section.Groups.SelectMany(group => group.Elements));
			foreach (var element in elements)
			{
				if (!string.IsNullOrEmpty(element.BindingKey))
				{
					// Positions are one-based, so binding key "Name" at sort order 1 gives field
					// id "Name#2".
					element.FieldId = $"{element.BindingKey}#{@record.SortOrder + 1}";
				}
			}
		}
	}
}
