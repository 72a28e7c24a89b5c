/*
 * Presents a task for display, with a done flag that raises change notifications and a staff
 * caption rebuilt on every read from the staff provider's company staff list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatra.Core.Application.StaffMembers.Interfaces;
using Mellatra.Core.Application.StaffMembers.Models;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Mellatra.Core.Application.Tasks.Models;

public class TaskItemViewData : ObservableObject
{
    private readonly IStaffProvider _staffProvider;
    private bool isDone;

    public Guid Id { get; set; }
    public string Description { get; set; }
    public string DisplayDate { get; set; }
    public DateTime? CompletedDate { get; set; }
    public int TagColor { get; set; }
    public bool IsDone
    {
        get => isDone;
        set => SetProperty(ref isDone, value);
    }

    public List<Guid> StaffMemberIds { get; set; }
    /// <summary>
    /// Null when no ids are set; otherwise the full names of the ids found in CompanyStaffMembers,
    /// sorted and joined with commas, so ids [x, y] whose names are "Z" and "A" give "A, Z";
    /// unknown ids are dropped, leaving an empty string if none match.
    /// </summary>
    public string? StaffCaption
    {
        get
        {
            if (StaffMemberIds == null || StaffMemberIds.Count == 0)
            {
                return null;
            }

            return string.Join(", ", StaffMemberIds
                .Where(id => _staffProvider.CompanyStaffMembers.Any(s => s.Id == id))
                .Select(id => _staffProvider.CompanyStaffMembers.First(s => s.Id == id))
                .OrderBy(s => s.FullName)
                .Select(s => s.FullName));
        }
    }

    public TaskItemViewData(IStaffProvider staffProvider)
    {
        _staffProvider = staffProvider;
    }
}
