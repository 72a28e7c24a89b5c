/*
 * Holds one connection between an inviter and an invitee, with the inviting and invited companies,
 * a status, creation and end details and the invite email. Every setter follows the same steps: an
 * equal value returns at once, otherwise the field is written and PropertyChanged is raised after
 * it. Unlike the entity setters in this code, no PropertyChanging is raised first.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Mellatra.Core.Infrastructure;

#nullable disable

namespace JalneTia;

public class Connection : ObservableObject
{
    private Guid _id;
    private Guid _inviterId;
    /// <summary>
    /// Nullable, like the invitee company, end time and end user; null compares equal to null, so
    /// setting null twice raises nothing.
    /// </summary>
    private Guid? _inviteeId;
    private Guid _inviterCompanyId;
    private Guid? _inviteeCompanyId;
    private ConnectionStatus _status;
    private DateTime _createdOn;
    private Guid _createdBy;
    private DateTime? _endedOn;
    private Guid? _endedBy;
    private string _inviteEmail;

    public Guid Id
    {
        get => _id;
        set
        {
            // This equality guard stops repeated sets from raising duplicate events.
            if (_id == value)
            {
                return;
            }

            _id = value;
            // nameof keeps the raised name matching the property if it is renamed.
            RaisePropertyChanged(nameof(Id));
        }
    }

    public Guid InviterId
    {
        get => _inviterId;
        set
        {
            if (_inviterId == value)
            {
                return;
            }

            _inviterId = value;
            RaisePropertyChanged(nameof(InviterId));
        }
    }

    public Guid? InviteeId
    {
        get => _inviteeId;
        set
        {
            if (_inviteeId == value)
            {
                return;
            }

            _inviteeId = value;
            RaisePropertyChanged(nameof(InviteeId));
        }
    }

    public Guid InviterCompanyId
    {
        get => _inviterCompanyId;
        set
        {
            if (_inviterCompanyId == value)
            {
                return;
            }

            _inviterCompanyId = value;
            RaisePropertyChanged(nameof(InviterCompanyId));
        }
    }

    public Guid? InviteeCompanyId
    {
        get => _inviteeCompanyId;
        set
        {
            if (_inviteeCompanyId == value)
            {
                return;
            }

            _inviteeCompanyId = value;
            RaisePropertyChanged(nameof(InviteeCompanyId));
        }
    }

    public ConnectionStatus Status
    {
        get => _status;
        set
        {
            if (_status == value)
            {
                return;
            }

            _status = value;
            RaisePropertyChanged(nameof(Status));
        }
    }

    public DateTime CreatedOn
    {
        get => _createdOn;
        set
        {
            // DateTime equality compares ticks only, so a value differing just in Kind counts as
            // equal and is not stored.
            if (_createdOn == value)
            {
                return;
            }

            _createdOn = value;
            RaisePropertyChanged(nameof(CreatedOn));
        }
    }

    public Guid CreatedBy
    {
        get => _createdBy;
        set
        {
            if (_createdBy == value)
            {
                return;
            }

            _createdBy = value;
            RaisePropertyChanged(nameof(CreatedBy));
        }
    }

    public DateTime? EndedOn
    {
        get => _endedOn;
        set
        {
            if (_endedOn == value)
            {
                return;
            }

            _endedOn = value;
            RaisePropertyChanged(nameof(EndedOn));
        }
    }

    public Guid? EndedBy
    {
        get => _endedBy;
        set
        {
            if (_endedBy == value)
            {
                return;
            }

            _endedBy = value;
            RaisePropertyChanged(nameof(EndedBy));
        }
    }

    public string InviteEmail
    {
        get => _inviteEmail;
        set
        {
            // String equality here compares by value, so an equal but distinct string is ignored.
            if (_inviteEmail == value)
            {
                return;
            }

            _inviteEmail = value;
            RaisePropertyChanged(nameof(InviteEmail));
        }
    }
}
