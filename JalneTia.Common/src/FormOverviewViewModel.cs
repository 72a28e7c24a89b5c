/*
 * Backs the detail screen for one form: it loads or creates the form entity, keeps its JSON body
 * as an editable FormBody, and drives saving, approval, deletion, emailing and document preview.
 * Form.Data holds the serialized body, so SetFormData copies FormBody back into it before any
 * change check or submit. After a server round trip, SetForm reloads Form, FormBody and Job from
 * the shared default domain context. FormStateManager is attached to the form only during a save
 * and reset afterwards, and its flags decide which actions ShowOptions offers. Actions that reach
 * the server (approve, email, preview) first save pending edits through DoSave or
 * EnsureChangesAreSaved.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalneTia.Common.Application.Email.Models;
using JalneTia.Common.Models.Forms.FormBody.Miscellaneous.Prepopulation;
using JalneTia.Models.Forms;
using JalneTia.Models.Forms.Enumeration;
using JalneTia.Common.Application.Email.Interfaces;

namespace JalneTia
{
	/// <summary>
	/// Implements IDownloadPreview through DownloadDocumentToPath and DownloadImageToPath;
	/// ShowDocument passes this instance to the DocumentPreviewViewModel it opens.
	/// </summary>
	public class FormOverviewViewModel : ViewModel, IDownloadPreview
	{
		#region Private Fields

		private readonly IEmailService _emailService;

        #endregion

        #region Public (API) Properties
        public override bool IsDetailView => true;

		/// <summary>
		/// A form still in Added state, which is how CreateNewForm leaves it until a save, is not
		/// offered for deletion.
		/// </summary>
		public bool CanDelete => CanUpdate && Form?.EntityState != EntityState.Added;
		/// <summary>
		/// These flags are false while FormStateManager is null; Init creates it in both
		/// constructors.
		/// </summary>
		public bool CanUpdate => FormStateManager?.CanUpdateForm ?? false;
		public bool CanApprove => FormStateManager?.CanApproveForm ?? false;
		public bool CanResetToDraft => FormStateManager?.CanResetFormToDraft ?? false;
		public bool IsFormApproved => FormStateManager?.Form?.Status == FormStatus.Approved;

		private FormEntity _form;
		public FormEntity Form
		{
			get => _form;
			set => SetProperty(ref _form, value);
		}

		private JobEntity _job;
		public JobEntity Job
		{
			get => _job;
			set => SetProperty(ref _job, value);
		}

		private FormBody _formBody;
		public FormBody FormBody
		{
			get => _formBody;
			set => SetProperty(ref _formBody, value);
		}

		/// <summary>
		/// Hidden for a form not yet submitted. The value depends on Form's entity state, which can
		/// change without Form being reassigned, so SetForm and DoSave raise the notification by
		/// hand.
		/// </summary>
		public bool CanViewActivityLog => Form?.EntityState != EntityState.Added;

		public FormStateManager FormStateManager { get; private set; }

		/// <summary>
		/// Set by CreateNewForm from the new form and read only by PrepopulateForm.
		/// </summary>
		public FormBodyPrepopulationData FormBodyPrepopulationData { get; set; }

		/// <summary>
		/// Raised after Form, FormBody, Job and FormStateManager.Form are all set, by SetForm or
		/// CreateNewForm.
		/// </summary>
		public event Action FormBodyLoaded;

		#endregion
		#region Init / Load

		public FormOverviewViewModel(IWorkspace workspace) : base(workspace)
		{
            _emailService = AppContext.GetService<IEmailService>();
			Init();
		}

		/// <summary>
		/// Form is set after Init; LoadForm reads Form.Id, so the form must be set before LoadForm
		/// is called.
		/// </summary>
		public FormOverviewViewModel(IWorkspace workspace, FormEntity form) : base(workspace)
		{
            _emailService = AppContext.GetService<IEmailService>();
			Init();
			Form = form;
		}

		private void Init()
		{
			FormStateManager = new FormStateManager();
		}

		public async Task<bool> LoadForm()
		{
			return await RefreshForm();
		}

		/// <summary>
		/// Returns false when the server returns no detail or when anything throws; the exception
		/// goes to ExceptionHelper and is not rethrown. The busy indicator is hidden in finally on
		/// every path.
		/// </summary>
		private async Task<bool> RefreshForm()
		{
			var success = false;

			try
			{
				ShowBusyIndicator();

				var formDetail = await FormRequests.GetFormDetail(Form.Id);
				success = formDetail != null;

				if (success)
				{
					SetForm(formDetail);
				}
			}
			catch(Exception ex)
			{
				success = false;
				ExceptionHelper.HandleException(ex);
			}
			finally
			{
				HideBusyIndicator();
			}

			return success;
		}

		/// <summary>
		/// Attaches the server data to the shared default context, then re-reads Form from the
		/// context so the view model holds the context's tracked instance rather than a separate
		/// copy.
		/// </summary>
		private void SetForm(FormDetailData formDetailData)
		{
			formDetailData.AttachToDomainContext(MellatraDomainContext.Default);
			// The lambda compares against the previous Form.Id, because Form is reassigned only
			// after FirstOrDefault returns. If no match is found, Form becomes null, and FormBody
			// and Job follow it to null.
			Form = MellatraDomainContext.Default.Forms.FirstOrDefault(form => form.Id == Form.Id);
			FormBody = Form?.Data == null ? null : JsonConvert.DeserializeObject<FormBody>(Form.Data);

			Job = Form?.Job;

			FormStateManager.Form = Form;
			
			FormBodyLoaded?.Invoke();

			RaisePropertyChanged(nameof(CanViewActivityLog));
		}

		/// <summary>
		/// Visits every element in every group of every section. Both FormBody and
		/// FormBodyPrepopulationData must be set first, which CreateNewForm does before calling
		/// this.
		/// </summary>
		private void PrepopulateForm()
		{
			FormBody.Sections
				.SelectMany(section => section.Groups.SelectMany(group => group.Elements))
				.ForEach(element =>
				{
					if (!CanPrepopulateEntryElement(element))
					{
						return;
					}

					// The fallback key is looked up only when the primary key yields null.
					var value = FormBodyPrepopulationData.GetPrepopulationData(element.PrepopulationKey) ?? FormBodyPrepopulationData.GetPrepopulationData(element.FallbackPrepopulationKey);

					// Date and time elements get a DateTime only when the string parses, so a null
					// or unparsable value keeps the template value. All other qualifying types
					// take the raw value, even when it is null.
					if (element.FormEntryTypeEnum == FormEntryType.DatePicker || element.FormEntryTypeEnum == FormEntryType.TimePicker)
					{
						if (DateTime.TryParse(value, out var result))
						{
							element.Value = result;
						}
					}
					else
					{
						element.Value = value;
					}
				});
		}

		private bool CanPrepopulateEntryElement(FormEntryElement formEntryElement)
		{
			// Only these five entry types qualify, and only with a non-empty PrepopulationKey; an
			// element with just a FallbackPrepopulationKey is skipped.
			return (formEntryElement.FormEntryTypeEnum == FormEntryType.FreeText
			        || formEntryElement.FormEntryTypeEnum == FormEntryType.MultiLineFreeText
			        || formEntryElement.FormEntryTypeEnum == FormEntryType.Address
			        || formEntryElement.FormEntryTypeEnum == FormEntryType.DatePicker
			        || formEntryElement.FormEntryTypeEnum == FormEntryType.TimePicker) && !string.IsNullOrEmpty(formEntryElement.PrepopulationKey);
		}
		#endregion
		#region View Model Logic

		public async Task<bool> CreateNewForm(Guid formTemplateId, JobEntity job)
		{
			var success = false;

			try
			{
				ShowBusyIndicator();

				var (generateNewFormTemplateResult, error) = await FormRequests.GenerateNewFormTemplate(formTemplateId, job.Id, AppSettings.SupportedFormSchemaVersion);

				// The early return still runs the finally block, so the busy indicator is hidden.
				// The error is not passed to ExceptionHelper.
				if (error != null)
				{
					return false;
				}

				FormBody = generateNewFormTemplateResult.FormBody;

				// The id is generated locally and the status starts as Draft; the schema and
				// template versions come from the body the server generated.
				Form = new()
				{
					Id = Guid.NewGuid(),
					SerialNumber = generateNewFormTemplateResult.SerialNumber,
					FormTemplateId = formTemplateId,
					CreatedBy = AppContext.Current.StaffMember.Id,
					CreatedOn = DateTimeHelper.GetNow(),
					SchemaVersion = FormBody.SchemaVersion,
					FormTemplateVersion = FormBody.FormTemplateVersion,
					JobId = job.Id,
					Status = FormStatus.Draft,
				};

				FormHelper.CreateNewInlineSectionRecords(FormBody);

				// Adding the form puts it in Added state, which CanDelete and CanViewActivityLog
				// test; nothing reaches the server until DoSave.
				MellatraDomainContext.Default.Forms.Add(Form);

				FormBodyPrepopulationData = new(Form);
				PrepopulateForm();

				// Job is read back from the new form rather than taken from the job argument.
				Job = Form.Job;
				Job?.RaisePropertyChanged(nameof(JobEntity.Forms));

				FormStateManager.Form = Form;
				
				FormBodyLoaded?.Invoke();

				success = true;
			}
			catch(Exception ex)
			{
				ExceptionHelper.HandleException(ex);
				success = false;
			}
			finally
			{
				HideBusyIndicator();
			}

			return success;
		}

		/// <summary>
		/// Preview and Email are always listed, while reset to draft and delete depend on the
		/// permission flags.
		/// </summary>
		public void ShowOptions()
		{
			var actions = new ActionSheetItems(Workspace);

			actions.Add(AppStrings.Preview, async () => await ShowDocument(), ActionSheetButtonType.Other);
			actions.Add(AppStrings.Email, () => Email(), ActionSheetButtonType.Other);

			if (CanResetToDraft)
			{
				actions.Add(AppStrings.ResetStatusToDraft, () => ChangeFormStatus(FormStatus.Draft), ActionSheetButtonType.Other);
			}

			actions.AddHelp(ScreenName);

			if (CanDelete)
			{
				actions.AddDelete(async () => await Delete());
			}

			actions.PresentActionSheet();
		}
		
		/// <summary>
		/// This is async void, so callers cannot await it; the view closes only after a successful
		/// save.
		/// </summary>
		public async void Save()
		{
			var success = await DoSave();

			if (success)
			{
				DismissView();
			}
		}

		public async void Approve()
		{
			bool confirmed;

			string approveConfirmationMessage = string.Format(AppStrings.FormConfirmStatusChangeMessage, AppStrings.Approve);
			// Abide by suppression setting in staff preferences
			if (!FeatureToggleHelper.IsFeatureEnabled(Feature.BetterModals) || AppContext.Current.StaffMember.StaffMemberPreference == null)
			{
				confirmed = await ConfirmAsync(AppStrings.Confirm, approveConfirmationMessage, MessageBoxButtons.ApproveCancel);
				SendAnalyticsEvent(
					new AnalyticsEvent
					{
						Category = "Better_Modals",
						Action = $"Show approval confirm for invoice",
						Label = $"Suppression not available"
					}
				);
			}
			else if (AppContext.Current.StaffMember.StaffMemberPreference.ShowConfirmationModalBeforeApprove != false)
			{
				var (result, doNotAskAgain) = await ConfirmWithSuppression(
					AppStrings.Confirm,
					approveConfirmationMessage,
					AppStrings.Cancel,
					AppStrings.Approve,
					Device.RuntimePlatform == Device.iOS
						? AppStrings.YesAlways
						: AppStrings.DontAskAgain
				);
				if (doNotAskAgain == true)
				{
					AppContext.Current.StaffMember.StaffMemberPreference.ShowConfirmationModalBeforeApprove = false;
				}

				SendAnalyticsEvent(
					new AnalyticsEvent
					{
						Category = "Better_Modals",
						Action = $"Show approval confirm for invoice",
						Label = doNotAskAgain == true ? "Hide Modal" : "Keep Showing"
					}
				);
				// The preference is submitted after every prompt in this branch, whether or not
				// the user ticked the option.
				await MellatraDomainContext.Default.SubmitChangesWithResult(new[] { AppContext.Current.StaffMember.StaffMemberPreference });
				confirmed = result;
			}
			else
			{
				confirmed = true;
			}

			if (!confirmed)
			{
				return;
			}

			// Pending edits are saved first so the server approves current data; a failed save
			// cancels the approval.
			if (!await EnsureChangesAreSaved())
			{
				return;
			}

			await DoApprove();
		}

		/// <summary>
		/// Returns false when the server returns no detail; otherwise it reloads the form and body
		/// through SetForm.
		/// </summary>
		private async Task<bool> DoApprove()
		{
			ShowBusyIndicator();
			var formDetail = await FormRequests.Approve(Form.Id);
			HideBusyIndicator();

			var success = formDetail != null;

			if (formDetail != null)
			{
				SetForm(formDetail);
			}

			return success;
		}

		public void DismissView()
		{
			CloseView();
		}

		/// <summary>
		/// The order matters: the state manager is reset, the form's dirty entities are reverted,
		/// and then FormBody is rebuilt from the reverted Data. This discards edits that existed
		/// only in FormBody.
		/// </summary>
		public void Cancel()
		{
			ResetStateManager();

			MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());

			FormBody = Form?.Data == null ? null : JsonConvert.DeserializeObject<FormBody>(Form.Data);

			Job?.RaisePropertyChanged(nameof(JobEntity.Forms));

			DismissView();
		}

		/// <summary>
		/// Field ids are assigned only for schemas at or above the inline-sections minimum. Data is
		/// assigned only when the JSON differs, so an unchanged body leaves it untouched. Form must
		/// be non-null whenever FormBody is.
		/// </summary>
		public void SetFormData()
		{
			if (FormBody == null)
			{
				return;
			}

			if (FormBody.SchemaVersion >= AppSettings.FormsInlineSectionsMinimumSchemaVersion)
			{
				FormHelper.SetFieldIds(FormBody);
			}

			var json = JsonConvert.SerializeObject(FormBody);

			if (Form.Data == json)
			{
				return;
			}

			Form.Data = json;
		}

		protected IEnumerable<Entity> GetEntitiesToSave()
		{
			// Collects the form and the dirty entities linked to it by FormId. It is recomputed on
			// each call, so callers after a submit or revert see the current set.
			return MellatraDomainContext.Default.GetRelatedDirtyEntities(Form, "FormId").ToList();
		}

		/// <summary>
		/// Writes the body into Data, attaches the state manager, validates, then submits. If the
		/// submit fails and any entity has a conflict, the conflict handler reverts and then
		/// reloads or closes. A validation failure returns before the state manager is reset; after
		/// a submit, it is reset whether the submit succeeded or failed.
		/// </summary>
		public async Task<bool> DoSave()
		{
			SetFormData();

			Form.FormStateManager = FormStateManager;

			if (!Validate())
			{
				return false;
			}

			var success = await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave());

			if (!success)
			{
				if (GetEntitiesToSave().Where(e => e.EntityConflict != null).Any())
				{
					// Only a deleted conflict on the form itself counts as deleted; conflicts on
					// related entities lead to a reload.
					var isDeleted = Form.EntityConflict != null && Form.EntityConflict.IsDeleted;

					await HandleUpdateConflict(isDeleted);
				}
			}

			ResetStateManager();
			RaisePropertyChanged(nameof(CanViewActivityLog));

			return success;
		}

		/// <summary>
		/// Signature files are queued in BeforeDelete before the form is removed, and DoSave then
		/// submits the removal. Validate skips Deleted entities, so an invalid form can still be
		/// deleted.
		/// </summary>
		public async Task<bool> Delete()
		{
			var confirmDelete = await ConfirmAsync(AppStrings.Delete, AppStrings.ConfirmDeleteFormMessage, AppStrings.Cancel, AppStrings.Delete);

			if (!confirmDelete)
			{
				return false;
			}

			BeforeDelete();

			MellatraDomainContext.Default.Forms.Remove(Form);

			if (!await DoSave())
			{
				return false;
			}

			Job?.RaisePropertyChanged(nameof(JobEntity.Forms));
			DismissView();

			return true;
		}

		private void BeforeDelete()
		{
			if (FormBody == null)
			{
				return;
			}

			// files need to be actively deleted
			var signatureElements = FormHelper.GetSignatureElementsWithValue(FormBody);
			foreach (var element in signatureElements)
			{
				FormSignatureValue formSignatureValue;
				// A signature value can be a raw JObject left by JSON deserialization or a typed
				// value set in memory; other shapes are skipped.
				if (element.Value is JObject jObject)
				{
					formSignatureValue = jObject.ToObject<FormSignatureValue>();
				}
				else if (element.Value is FormSignatureValue formSignatureValue2)
				{
					formSignatureValue = formSignatureValue2;
				}
				else
				{
					continue;
				}

				FormStateManager.AttachmentsToDelete.Add(new FormFileInfo
				{
					FieldId = element.FieldId,
					FileName = formSignatureValue.FileName,
					SubFieldId = formSignatureValue.SubFieldId,
					FormId = Form.Id
				});
			}
		}

		/// <summary>
		/// Validates every entity that is not being deleted and does not stop at the first failure,
		/// so each one is checked.
		/// </summary>
		private bool Validate()
		{
			var isValid = true;
			
			foreach (var entity in GetEntitiesToSave())
			{
				if (entity.EntityState != EntityState.Deleted)
				{
					if (!Validator.Validate(entity))
					{
						isValid = false;
					}
				}
			}

			if (!isValid)
			{
				return false;
			}

			return true;
		}
		#endregion
		#region Unsaved Changes

		/// <summary>
		/// A request from this view model itself closes without checks. Otherwise, valid unsaved
		/// changes start Save, and invalid ones block dismissal. Save is async void, so this
		/// returns true before the submit finishes.
		/// </summary>
		protected override bool OnDismissViewRequested(object requestor)
		{
			if (requestor == this)
			{
				return true;
			}

			if (HaveUnsavedChanges())
			{
				if (!Validate())
				{
					return false;
				}

				Save();
			}

			return true;
		}

		/// <summary>
		/// Calls SetFormData first, so edits that exist only in FormBody are detected as changes.
		/// </summary>
		private bool HaveUnsavedChanges()
		{
			SetFormData();

			return GetEntitiesToSave().Any(e => e.EntityState != EntityState.Unchanged);
		}

		private async Task<bool> EnsureChangesAreSaved()
		{
			if (!HaveUnsavedChanges())
			{
				return true;
			}

			return await DoSave();
		}
		#endregion
		#region Update Conflict

		/// <summary>
		/// Local changes are reverted first. For a deleted form, the view closes when a workspace
		/// is present and then the alert shows. Otherwise the form reloads, and no alert appears if
		/// the reload fails.
		/// </summary>
		private async Task HandleUpdateConflict(bool isDeleted)
		{
			MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());

			if (isDeleted)
			{
				if (CurrentWorkspace != null)
				{
					CloseView();
				}

				await AlertAsync(string.Format(AppStrings.UpdateConflictDeletedError, AppStrings.Reports));
			}
			else
			{
				// if updated then reload the form, then show mesage
				if (!await RefreshForm())
				{
					return;
				}

				await AlertAsync(string.Format(AppStrings.UpdateConflictError, AppStrings.Reports));
			}
		}
		#endregion
		#region State Manager

		/// <summary>
		/// Detaches the manager from the form before resetting it.
		/// </summary>
		private void ResetStateManager()
		{
			if (Form != null)
			{
				Form.FormStateManager = null;
			}

			FormStateManager?.Reset();
		}
		#endregion

		#region Document Preview Logic

		/// <summary>
		/// The preview opens only after a successful save.
		/// </summary>
		public async Task ShowDocument()
		{
			if (!await DoSave())
			{
				return;
			}

			Action onEmailDocumentAction = () =>
			{
				Email(true);
			};

			Action onPrintDocumentAction = async () =>
			{
				// Marking as sent is offered only when the form has no last email status, and the
				// user must confirm it.
				var confirmMarkAsSent = CanMarkAsSent();

				if (confirmMarkAsSent)
				{
					confirmMarkAsSent = await ConfirmAsync(AppStrings.MarkFormAsSentPrompt, MessageBoxButtons.YesNo);
				}

				if (confirmMarkAsSent)
				{
					ShowBusyIndicator();

					var formDetailData = await FormRequests.ManuallyMarkAsSent(Form.Id);
					// The updated detail is merged into the context.
					formDetailData?.AttachToDomainContext(MellatraDomainContext.Default);
					
					HideBusyIndicator();
				}
			};

			var viewModel = new DocumentPreviewViewModel(CurrentWorkspace, Form.SerialNumber, this)
			{
				DeleteDocumentOnClose = true,
				OnEmailDocument = onEmailDocumentAction,
				OnPrintDocument = onPrintDocumentAction,
			};

			viewModel.PushViewOnToWorkspace();
			viewModel.OpenDocument();
		}
		
		/// <summary>
		/// After a successful send, the form is reloaded to pick up its new email status. With
		/// closeOnSuccess set, as the preview's email action does, the view then closes.
		/// </summary>
		public async void Email(bool closeOnSuccess = false)
		{
			if (!await EnsureChangesAreSaved())
			{
				return;
			}

			var success = await DoEmail();

			if (!success)
			{
				return;
			}

			await LoadForm();

			if (closeOnSuccess)
			{
				CloseView();
			}
		}

		private async Task<bool> DoEmail()
		{
			// Email Defaults
			var emailParams = new FormEmailParams(Form.Id, "Forms & Certs", Form);
			// The mark-as-sent option is shown and preselected only when no email status is
			// recorded.
			if (CanMarkAsSent())
			{
				emailParams.IsMarkAsSentVisible = true;
				emailParams.MarkAsSent = true;
			}

			var jobEntity = Form.Job;

			// Form.Job and its Customer must be non-null here.
			var customer = jobEntity.Customer;
			var customerLocation = jobEntity.CustomerLocation;

			var toEmailAddress = EmailHelper.GetToEmailAddress(customer, customerLocation);

			emailParams.ToOptions = EmailHelper.GetEmailToOptions(customer, customerLocation);


			if (!string.IsNullOrEmpty(toEmailAddress))
			{
				emailParams.To = toEmailAddress;
			}

			// A PDF attachment is added when either the system or the customer email mode is
			// LinkAndPdf.
			if (AppContext.Current.SystemOptions.EmailModeEnum == EmailModeType.LinkAndPdf || customer.FormEmailMode == EmailModeType.LinkAndPdf)
			{
				var invoicePdfAttachment = new AttachmentParams
				{
					AttachmentId = Form.Id,
					AttachmentType = AttachmentType.FormsAndCerts,
					FileName = Form.SerialNumber
				};

				emailParams.Files.Add(invoicePdfAttachment);
			}

			// The dialog receives the parameters and a callback that sends through the email
			// service.
			return await AppContext.GetViewModel<EmailDialogViewModel>().SendEmailAsync(emailParams, async () => await _emailService.SendFormAsync(emailParams));
		}

		public Task<bool> DownloadDocumentToPath(string path)
		{
			return FormRequests.Print(Form.Id, path);
		}

		public Task<bool> DownloadImageToPath(string path)
		{
			return FormRequests.Preview(Form.Id, path);
		}

		private bool CanMarkAsSent()
		{
			var isEmailStatusEmpty = Form?.LastEmailStatus == null;

			return isEmailStatusEmpty;
		}
		#endregion

		public void NavigateToActivityLogView()
		{
			new ActivityLogViewModel(Workspace, Form.Id, EntityType.Form).PushViewOnToWorkspace();
		}

		/// <summary>
		/// Only Draft has a confirmation message. The status changes locally, is saved, and is then
		/// reloaded from the server whatever the save returned.
		/// </summary>
		private async void ChangeFormStatus(FormStatus status)
		{
			string confirmMessage = null;

			if (status == FormStatus.Draft)
			{
				confirmMessage = AppStrings.FormConfirmResetToDraftMessage;
			}

			var confirmResult = await ConfirmAsync(confirmMessage, MessageBoxButtons.YesNo);

			if (!confirmResult)
			{
				return;
			}

			if (Form == null)
			{
				return;
			}

			Form.Status = status;

			await DoSave();
			await LoadForm();
		}
	}
}
