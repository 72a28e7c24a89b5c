/*
 * Copies an estimate into a new estimate template and copies a template back into an estimate,
 * building every child entity by hand in MellatraDomainContext.Default. Each new entity gets a
 * fresh Guid and is added to its context set before its fields and parent links are set. Both
 * directions copy header fields, then notes, then line groups with their lines, then lines with no
 * group. Each line creates its BOM lines inside its own copy step. The estimate-to-template
 * direction also copies tax totals, and copies notes only when ExtendedTemplates is enabled. The
 * template-to-estimate direction first clears the estimate's existing children and recalculates
 * its totals at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatra.Core.Domain;

namespace JalneTia
{
    public static class EstimateTemplateHelper
    {
        /// <summary>
        /// The template is added to the context right after it gets its Id, and only then filled
        /// in. With no estimate, price group, tax calculation method and document format come from
        /// system options. With an estimate, CopyFromEstimate supplies those values and all
        /// children. The creator name and time are stamped last in both cases.
        /// </summary>
        public static EstimateTemplateEntity CreateNewEstimateTemplate(string templateName, EstimateEntity estimate = null)
        {
            var estimateTemplate = new EstimateTemplateEntity
            {
                Id = Guid.NewGuid(),
            };
            MellatraDomainContext.Default.EstimateTemplates.Add(estimateTemplate);
            estimateTemplate.EstimateTemplateName = templateName;
            if (estimate == null)
            {
                estimateTemplate.PriceGroup = AppContext.Current.SystemOptions.DefaultPriceGroup;
                estimateTemplate.TaxCalculationMethodId = AppContext.Current.SystemOptions.DefaultTaxCalculationMethodId;
                estimateTemplate.DocumentFormat = AppContext.Current.SystemOptions.DefaultDocumentFormat;
            }
            else
            {
                //An estimate was provided so copy some details from it
                CopyFromEstimate(estimateTemplate, estimate);
            }
            estimateTemplate.CreatedBy = AppContext.Current.StaffMember.FullName;
            estimateTemplate.CreatedOn = AppContext.Current.GetNow();

            return estimateTemplate;
        }

        /// <summary>
        /// Nothing here removes children the template already has, so calling this on a template
        /// that already holds children adds the copies alongside them.
        /// </summary>
        public static void CopyFromEstimate(this EstimateTemplateEntity estimateTemplate, EstimateEntity estimate)
        {
            estimateTemplate.Description = estimate.Description;
            estimateTemplate.FormattedDescription = estimate.FormattedDescription;
            estimateTemplate.TaxCalculationMethodId = estimate.TaxCalculationMethodId;
            // A null price group or document format on the estimate falls back to the system
            // default, while TaxCalculationMethodId above is copied with no fallback.
            estimateTemplate.PriceGroup = estimate.PriceGroup ?? AppContext.Current.SystemOptions.DefaultPriceGroup;
            estimateTemplate.DocumentFormat = estimate.DocumentFormat ?? AppContext.Current.SystemOptions.DefaultDocumentFormat;
            estimateTemplate.Cost = estimate.Cost;
            estimateTemplate.Discount = estimate.Discount;
            estimateTemplate.SubTotal = estimate.SubTotal;
            estimateTemplate.Tax = estimate.Tax;
            estimateTemplate.Total = estimate.Total;
            estimateTemplate.GrossProfit = estimate.GrossProfit;
            estimateTemplate.IsTaxExempt = estimate.IsTaxExempt;

            // Notes and their attachments are copied only when ExtendedTemplates is enabled;
            // groups, lines and tax totals are copied regardless.
            if (AppSettings.IsFeatureEnabled(Feature.ExtendedTemplates))
            {
                AddEstimateTemplateNotes(estimateTemplate, estimate);
            }
            // Worked example: an estimate with two groups of three lines each plus one ungrouped
            // line yields two template groups and seven template lines, six created by this call
            // and one by the next.
            AddEstimateTemplateLineGroups(estimateTemplate, estimate);
            AddEstimateTemplateLinesWithoutGroup(estimateTemplate, estimate);
            AddEstimateTemplateTaxTotals(estimateTemplate, estimate);
        }

        private static void AddEstimateTemplateTaxTotals(EstimateTemplateEntity estimateTemplate, EstimateEntity estimate)
        {
            // Each tax total is copied as stored, one template tax total per estimate tax total.
            foreach (var estimateTaxTotal in estimate.EstimateTaxTotals)
            {
                AddEstimateTemplateTaxTotal(estimateTemplate, estimateTaxTotal);
            }
        }

        /// <summary>
        /// Filtering on a null EstimateLineGroup skips the lines already copied with their groups,
        /// so no line is copied twice.
        /// </summary>
        private static void AddEstimateTemplateLinesWithoutGroup(EstimateTemplateEntity estimateTemplate, EstimateEntity estimate)
        {
            //Do all the lines without a group
            foreach (var estimateLine in estimate.EstimateLines.Where(el => el.EstimateLineGroup == null))
            {
                AddEstimateTemplateLine(estimateTemplate, estimateLine);
            }
        }

        private static void AddEstimateTemplateLineGroups(EstimateTemplateEntity estimateTemplate, EstimateEntity estimate)
        {
            //Do all Groups in the Estimate first because Report dictates ordering by group and will
            //stop showing lines for the empty group after it hits its first
            foreach (var estimateLineGroup in estimate.EstimateLineGroups)
            {
                AddNewEstimateTemplateLineGroup(estimateTemplate, estimateLineGroup);
            }     
        }

        /// <summary>
        /// Each note is copied together with all of its attachments.
        /// </summary>
        private static void AddEstimateTemplateNotes(EstimateTemplateEntity estimateTemplate, EstimateEntity estimate)
        {
            foreach (var estimateNote in estimate.EstimateNotes)
            {
                AddEstimateTemplateNote(estimateTemplate, estimateNote);
            }
        }

        /// <summary>
        /// The group's stored Cost, GrossProfit, Total and SortOrder are copied as they are, and
        /// then each of its lines is copied with this new group as its group.
        /// </summary>
        private static void AddNewEstimateTemplateLineGroup(EstimateTemplateEntity estimateTemplate, EstimateLineGroupEntity estimateLineGroup)
        {
            var estimateTemplateLineGroup = new EstimateTemplateLineGroupEntity
            {
                Id = Guid.NewGuid()
            };
            MellatraDomainContext.Default.EstimateTemplateLineGroups.Add(estimateTemplateLineGroup);
            estimateTemplateLineGroup.EstimateTemplate = estimateTemplate;
            estimateTemplateLineGroup.Description = estimateLineGroup.Description;
            estimateTemplateLineGroup.DisplayName = estimateLineGroup.DisplayName;
            estimateTemplateLineGroup.Cost = estimateLineGroup.Cost;
            estimateTemplateLineGroup.GrossProfit = estimateLineGroup.GrossProfit;
            estimateTemplateLineGroup.Total = estimateLineGroup.Total;
            estimateTemplateLineGroup.SortOrder = estimateLineGroup.SortOrder;

            foreach (var estimateLine in estimateLineGroup.EstimateLines)
            {
                // Each line gets both the template and this new group as parents, so it belongs to
                // the template as well as to the group.
                AddEstimateTemplateLine(estimateTemplate, estimateLine, estimateTemplateLineGroup);
            }
        }

        private static void AddEstimateTemplateLine(EstimateTemplateEntity estimateTemplate, EstimateLineEntity estimateLine,
                                                      EstimateTemplateLineGroupEntity estimateTemplateLineGroup = null)
        {
            var estimateTemplateLine = new EstimateTemplateLineEntity
            {
                Id = Guid.NewGuid()
            };
            MellatraDomainContext.Default.EstimateTemplateLines.Add(estimateTemplateLine);
            // InCopyOperation stays true from here until after CalcTotals, covering every field
            // assignment and the creation of the BOM lines.
            estimateTemplateLine.InCopyOperation = true;
            estimateTemplateLine.EstimateTemplate = estimateTemplate;
            estimateTemplateLine.Description = estimateLine.Description;
            estimateTemplateLine.Product = estimateLine.Product;
            estimateTemplateLine.CostType = estimateLine.CostType;
            estimateTemplateLine.UnitCost = estimateLine.UnitCost;
            estimateTemplateLine.UnitPrice = estimateLine.UnitPrice;
            estimateTemplateLine.UnitDiscount = estimateLine.UnitDiscount;
            estimateTemplateLine.Quantity = estimateLine.Quantity;
            estimateTemplateLine.DiscountPercentage = estimateLine.DiscountPercentage;
            estimateTemplateLine.TaxRateDescription = estimateLine.TaxRateDescription;
            estimateTemplateLine.TaxRatePercentage = estimateLine.TaxRatePercentage;
            // Amount, DiscountAmount, CostAmount and GrossProfit are copied as stored values
            // before CalcTotals is called on the line.
            estimateTemplateLine.Amount = estimateLine.Amount;
            estimateTemplateLine.DiscountAmount = estimateLine.DiscountAmount;
            estimateTemplateLine.CostAmount = estimateLine.CostAmount;
            estimateTemplateLine.GrossProfit = estimateLine.GrossProfit;
            estimateTemplateLine.SortOrder = estimateLine.SortOrder;
            estimateTemplateLine.BOM = estimateLine.BOM;
            estimateTemplateLine.WorkType = estimateLine.WorkType;
            // Lines copied by AddEstimateTemplateLinesWithoutGroup pass no group, so this is set
            // to null for them.
            estimateTemplateLine.EstimateTemplateLineGroup = estimateTemplateLineGroup;

            // BOM lines are created and linked to this line before CalcTotals is called on it.
            foreach (var estimateBOMLine in estimateLine.EstimateBOMLines)
            {
                AddEstimateTemplateBOMLine(estimateTemplate, estimateTemplateLine, estimateBOMLine);
            }
            estimateTemplateLine.CalcTotals();
            estimateTemplateLine.InCopyOperation = false;
        }

        private static void AddEstimateTemplateNote(EstimateTemplateEntity estimateTemplate, EstimateNoteEntity estimateNote)
        {
            var estimateTemplateNote = new EstimateTemplateNoteEntity
            {
                Id = Guid.NewGuid()
            };
            MellatraDomainContext.Default.EstimateTemplateNotes.Add(estimateTemplateNote);
            // The note's owner is set through Parent; each attachment below links to both the
            // template and the new note.
            estimateTemplateNote.Parent = estimateTemplate;
            estimateTemplateNote.Note = estimateNote.Note;
            foreach (EstimateNoteAttachmentEntity estimateNoteAttachment in estimateNote.NoteAttachments)
            {
                var estimateTemplateNoteAttachment = new EstimateTemplateNoteAttachmentEntity
                {
                    Id = Guid.NewGuid()
                };
                MellatraDomainContext.Default.EstimateTemplateNoteAttachments.Add(estimateTemplateNoteAttachment);
                estimateTemplateNoteAttachment.EstimateTemplate = estimateTemplate;
                estimateTemplateNoteAttachment.EstimateTemplateNote = estimateTemplateNote;
                // Data and DataBase64String are both copied as they stand; nothing here converts
                // one into the other.
                estimateTemplateNoteAttachment.Data = estimateNoteAttachment.Data;
                estimateTemplateNoteAttachment.FileName = estimateNoteAttachment.FileName;
                estimateTemplateNoteAttachment.FileSize = estimateNoteAttachment.FileSize;
                estimateTemplateNoteAttachment.DataBase64String = estimateNoteAttachment.DataBase64String;
                // Attachments and notes are stamped with the current staff member and time, not
                // with the source's creator and time.
                estimateTemplateNoteAttachment.CreatedBy = AppContext.Current.StaffMember.FullName;
                estimateTemplateNoteAttachment.CreatedOn = AppContext.Current.GetNow();
            }

            estimateTemplateNote.CreatedBy = AppContext.Current.StaffMember.FullName;
            estimateTemplateNote.CreatedOn = AppContext.Current.GetNow();

        }

        /// <summary>
        /// Copies description, amount, rate and total as stored values and links the result to the
        /// template.
        /// </summary>
        private static void AddEstimateTemplateTaxTotal(EstimateTemplateEntity estimateTemplate, EstimateTaxTotalEntity estimateTaxTotal)
        {
            var estimateTemplateTaxTotal = new EstimateTemplateTaxTotalEntity
            {
                Id = Guid.NewGuid(),
            };
            MellatraDomainContext.Default.EstimateTemplateTaxTotals.Add(estimateTemplateTaxTotal);
            estimateTemplateTaxTotal.EstimateTemplate = estimateTemplate;
            estimateTemplateTaxTotal.Description = estimateTaxTotal.Description;
            estimateTemplateTaxTotal.Amount = estimateTaxTotal.Amount;
            estimateTemplateTaxTotal.Rate = estimateTaxTotal.Rate;
            estimateTemplateTaxTotal.Total = estimateTaxTotal.Total;
        }


        /// <summary>
        /// The BOM line points at both the template and its template line, and uses the same
        /// InCopyOperation bracket around CalcTotals as the line copy.
        /// </summary>
        private static void AddEstimateTemplateBOMLine(EstimateTemplateEntity estimateTemplate, EstimateTemplateLineEntity estimateTemplateLine, EstimateBOMLineEntity estimateBOMLine)
        {
            var estimateTemplateBOMLine = new EstimateTemplateBOMLineEntity
            {
                Id = Guid.NewGuid()
            };
            MellatraDomainContext.Default.EstimateTemplateBOMLines.Add(estimateTemplateBOMLine);
            estimateTemplateBOMLine.InCopyOperation = true;
            estimateTemplateBOMLine.EstimateTemplate = estimateTemplate;
            estimateTemplateBOMLine.EstimateTemplateLine = estimateTemplateLine;
            estimateTemplateBOMLine.CostType = estimateBOMLine.CostType;
            estimateTemplateBOMLine.Product = estimateBOMLine.Product;
            estimateTemplateBOMLine.WorkType = estimateBOMLine.WorkType;
            estimateTemplateBOMLine.Description = estimateBOMLine.Description;
            estimateTemplateBOMLine.UnitCost = estimateBOMLine.UnitCost;
            estimateTemplateBOMLine.UnitPrice = estimateBOMLine.UnitPrice;
            estimateTemplateBOMLine.Quantity = estimateBOMLine.Quantity;
            estimateTemplateBOMLine.TaxRateDescription = estimateBOMLine.TaxRateDescription;
            estimateTemplateBOMLine.TaxRatePercentage = estimateBOMLine.TaxRatePercentage;
            estimateTemplateBOMLine.SortOrder = estimateBOMLine.SortOrder;
            estimateTemplateBOMLine.CalcTotals();
            estimateTemplateBOMLine.InCopyOperation = false;
        }

        /// <summary>
        /// Replaces an estimate's content with the template's and returns true on every path. When
        /// keepCustomerInfo is false, the customer, location and reference are cleared and price
        /// group and document format are reset to defaults. When it is true, those five values are
        /// left as they are.
        /// </summary>
        public static bool ApplyEstimateTemplate(this EstimateEntity estimate, EstimateTemplateEntity estimateTemplate, bool keepCustomerInfo = false)
        {
            if (!keepCustomerInfo)
            {
                estimate.Customer = null;
                estimate.CustomerLocation = null;
                estimate.CustomerRef = null;
                estimate.PriceGroup = AppContext.Current.SystemOptions.DefaultPriceGroup;
                estimate.DocumentFormat = AppContext.Current.SystemOptions.DefaultDocumentFormat;
            }
            // ClearLists runs before anything is copied, so the estimate's old lines, groups, BOM
            // lines, notes, attachments and tax totals are removed from the context before the
            // template's children are added.
            ClearLists(estimate);

            estimate.Description = estimateTemplate.Description;
            estimate.FormattedDescription = estimateTemplate.FormattedDescription;
            estimate.TaxCalculationMethodId = estimateTemplate.TaxCalculationMethodId;
            estimate.IsTaxExempt = estimateTemplate.IsTaxExempt;

            // Notes are copied here without the ExtendedTemplates check that CopyFromEstimate
            // applies.
            AddEstimateNotes(estimate, estimateTemplate);
            AddEstimateLineGroups(estimate, estimateTemplate);
            AddEstimateLinesWithoutGroup(estimate, estimateTemplate);
            // The estimate's CalcTotals runs once, after every note, group and line has been
            // added.
            estimate.CalcTotals();
            return true;
        }

        private static void AddEstimateNotes(EstimateEntity estimate, EstimateTemplateEntity estimateTemplate)
        {
            foreach (var templateNote in estimateTemplate.EstimateTemplateNotes)
            {
                var estimateNote = new EstimateNoteEntity
                {
                    Id = Guid.NewGuid()
                };
                MellatraDomainContext.Default.EstimateNotes.Add(estimateNote);
                estimateNote.Parent = estimate;
                estimateNote.Note = templateNote.Note;

                foreach (EstimateTemplateNoteAttachmentEntity templateNoteAttachment in templateNote.NoteAttachments)
                {
                    var estimateNoteAttachment = new EstimateNoteAttachmentEntity
                    {
                        Id = Guid.NewGuid()
                    };
                    MellatraDomainContext.Default.EstimateNoteAttachments.Add(estimateNoteAttachment);
                    estimateNoteAttachment.Estimate = estimate;
                    estimateNoteAttachment.EstimateNote = estimateNote;
                    estimateNoteAttachment.Data = templateNoteAttachment.Data;
                    estimateNoteAttachment.FileName = templateNoteAttachment.FileName;
                    estimateNoteAttachment.FileSize = templateNoteAttachment.FileSize;
                    estimateNoteAttachment.DataBase64String = templateNoteAttachment.DataBase64String;
                    // TemplateNoteAttachmentId records which template attachment this one was
                    // copied from.
                    estimateNoteAttachment.TemplateNoteAttachmentId = templateNoteAttachment.Id;
                    estimateNoteAttachment.CreatedBy = AppContext.Current.StaffMember.FullName;
                    estimateNoteAttachment.CreatedOn = AppContext.Current.GetNow();
                }

                estimateNote.CreatedBy = AppContext.Current.StaffMember.FullName;
                estimateNote.CreatedOn = AppContext.Current.GetNow();
            }
            // The change notification is raised only when the template has at least one note; if
            // the collection were null, Count would yield null, and null > 0 is false.
            if (estimateTemplate.EstimateTemplateNotes?.Count() > 0)
            {
                estimate.RaisePropertyChanged("EstimateNotes");
            }
        }

        private static void AddEstimateLineGroups(EstimateEntity estimate, EstimateTemplateEntity estimateTemplate)
        {
            //Do all Groups in the template first because Report dictates ordering by group and will
            //stop showing lines for the empty group after it hits its first
            foreach (var estimateTemplateLineGroup in estimateTemplate.EstimateTemplateLineGroups)
            {
                var estimateLineGroup = new EstimateLineGroupEntity
                {
                    Id = Guid.NewGuid()
                };
                MellatraDomainContext.Default.EstimateLineGroups.Add(estimateLineGroup);
                estimateLineGroup.Estimate = estimate;
                estimateLineGroup.Description = estimateTemplateLineGroup.Description;
                estimateLineGroup.DisplayName = estimateTemplateLineGroup.DisplayName;
                estimateLineGroup.Cost = estimateTemplateLineGroup.Cost;
                estimateLineGroup.GrossProfit = estimateTemplateLineGroup.GrossProfit;
                estimateLineGroup.Total = estimateTemplateLineGroup.Total;
                estimateLineGroup.SortOrder = estimateTemplateLineGroup.SortOrder;
                foreach (var estimateTemplateLine in estimateTemplateLineGroup.EstimateTemplateLines)
                {
                    AddEstimateLine(estimate, estimateTemplateLine, estimateLineGroup);
                }
            }
            if (estimateTemplate.EstimateTemplateLineGroups?.Count() > 0)
            {
                estimate.RaisePropertyChanged("EstimateLineGroups");
            }
        }

        /// <summary>
        /// This uses the template's EstimateTemplateLinesWithNoGroup collection rather than a
        /// filter, because grouped lines were already added by AddEstimateLineGroups.
        /// </summary>
        private static void AddEstimateLinesWithoutGroup(EstimateEntity estimate, EstimateTemplateEntity estimateTemplate)
        {
            //Do all the lines without a group
            foreach (var estimateTemplateLine in estimateTemplate.EstimateTemplateLinesWithNoGroup)
            {
                AddEstimateLine(estimate, estimateTemplateLine);
            }
            if (estimateTemplate.EstimateTemplateLinesWithNoGroup?.Count() > 0)
            {
                estimate.RaisePropertyChanged("EstimateLinesWithNoGroup");
            }
        }

        /// <summary>
        /// Mirrors AddEstimateTemplateLine in the other direction: the same fields, and the same
        /// InCopyOperation bracket around the field copy, BOM line creation and CalcTotals.
        /// </summary>
        private static void AddEstimateLine(EstimateEntity estimate, EstimateTemplateLineEntity estimateTemplateLine, EstimateLineGroupEntity estimateLineGroup = null)
        {
            var estimateLine = new EstimateLineEntity
            {
                Id = Guid.NewGuid()
            };
            MellatraDomainContext.Default.EstimateLines.Add(estimateLine);
            estimateLine.InCopyOperation = true;
            estimateLine.Estimate = estimate;
            estimateLine.Description = estimateTemplateLine.Description;
            estimateLine.Product = estimateTemplateLine.Product;
            estimateLine.CostType = estimateTemplateLine.CostType;
            estimateLine.UnitCost = estimateTemplateLine.UnitCost;
            estimateLine.UnitPrice = estimateTemplateLine.UnitPrice;
            estimateLine.UnitDiscount = estimateTemplateLine.UnitDiscount;
            estimateLine.Quantity = estimateTemplateLine.Quantity;
            estimateLine.DiscountPercentage = estimateTemplateLine.DiscountPercentage;
            estimateLine.TaxRateDescription = estimateTemplateLine.TaxRateDescription;
            estimateLine.TaxRatePercentage = estimateTemplateLine.TaxRatePercentage;
            estimateLine.Amount = estimateTemplateLine.Amount;
            estimateLine.DiscountAmount = estimateTemplateLine.DiscountAmount;
            estimateLine.CostAmount = estimateTemplateLine.CostAmount;
            estimateLine.GrossProfit = estimateTemplateLine.GrossProfit;
            estimateLine.SortOrder = estimateTemplateLine.SortOrder;
            estimateLine.BOM = estimateTemplateLine.BOM;
            estimateLine.WorkType = estimateTemplateLine.WorkType;
            // This is null for lines that come from EstimateTemplateLinesWithNoGroup.
            estimateLine.EstimateLineGroup = estimateLineGroup;

            foreach (var estimateTemplateBOMLine in estimateTemplateLine.EstimateTemplateBOMLines)
            {
                AddEstimateBOMLine(estimate, estimateLine, estimateTemplateBOMLine);
            }
            estimateLine.CalcTotals();
            estimateLine.InCopyOperation = false;
        }

        private static void AddEstimateBOMLine(EstimateEntity estimate, EstimateLineEntity estimateLine, EstimateTemplateBOMLineEntity estimateTemplateBOMLine)
        {
            var estimateBOMLine = new EstimateBOMLineEntity
            {
                Id = Guid.NewGuid()
            };
            MellatraDomainContext.Default.EstimateBOMLines.Add(estimateBOMLine);

            estimateBOMLine.InCopyOperation = true;
            // The BOM line is linked to both the estimate and the new estimate line before its
            // fields are copied.
            estimateBOMLine.Estimate = estimate;
            estimateBOMLine.EstimateLine = estimateLine;
            estimateBOMLine.CostType = estimateTemplateBOMLine.CostType;
            estimateBOMLine.Product = estimateTemplateBOMLine.Product;
            estimateBOMLine.WorkType = estimateTemplateBOMLine.WorkType;
            estimateBOMLine.Description = estimateTemplateBOMLine.Description;
            estimateBOMLine.UnitCost = estimateTemplateBOMLine.UnitCost;
            estimateBOMLine.UnitPrice = estimateTemplateBOMLine.UnitPrice;
            estimateBOMLine.Quantity = estimateTemplateBOMLine.Quantity;
            estimateBOMLine.TaxRateDescription = estimateTemplateBOMLine.TaxRateDescription;
            estimateBOMLine.TaxRatePercentage = estimateTemplateBOMLine.TaxRatePercentage;
            estimateBOMLine.SortOrder = estimateTemplateBOMLine.SortOrder;
            estimateBOMLine.CalcTotals();
            estimateBOMLine.InCopyOperation = false;
        }

        /// <summary>
        /// Removes the estimate's lines, tax totals, notes, note attachments, line groups and BOM
        /// lines from their context sets, in that order, so the template's children are not added
        /// next to the old ones.
        /// </summary>
        private static void ClearLists(EstimateEntity estimate)
        {
            estimate.EstimateLines.ForEach(el => MellatraDomainContext.Default.EstimateLines.Remove(el));
            estimate.EstimateTaxTotals.ForEach(ett => MellatraDomainContext.Default.EstimateTaxTotals.Remove(ett));
            estimate.EstimateNotes.ForEach(note => MellatraDomainContext.Default.EstimateNotes.Remove(note));
            estimate.EstimateNoteAttachments.ForEach(ena => MellatraDomainContext.Default.EstimateNoteAttachments.Remove(ena));
            estimate.EstimateLineGroups.ForEach(elg => MellatraDomainContext.Default.EstimateLineGroups.Remove(elg));
            estimate.EstimateBOMLines.ForEach(ebl => MellatraDomainContext.Default.EstimateBOMLines.Remove(ebl));
        }
    }
}
