/*
 * Serves staff member records from the domain context's StaffMembers collection, converting each
 * StaffMemberEntity to StaffMemberData through the object mapper. Lookups run synchronously and
 * are returned as already-completed tasks, with errors carried inside the response rather than
 * thrown.
 */
using Mellatra.Core.Application.StaffMembers.Models;
using Mellatra.Core.Data.Common.Interfaces;
using Mellatra.Core.Data.Repositories.Common.Errors;
using Mellatra.Core.Data.Repositories.Common.Request;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.StaffMembers.DataSources.Interfaces;
using JalneTia.Common.Data.Repositories.Legacy;

namespace JalneTia.Common.Data.Repositories.StaffMembers.DataSource;

public class StaffMemberLegacyDataSource : BaseLegacyDataSource<StaffMemberData>, IStaffMemberLegacyDataSource
{
    public override string EntityName => AppStrings.StaffMember;

    public StaffMemberLegacyDataSource(IDomainContext domainContext, IObjectMapper objectMapper) : base(domainContext, objectMapper)
    {
    }

    /// <summary>
    /// The request is ignored: every staff member is copied to a list, mapped, and returned with a
    /// null error list.
    /// </summary>
    public override Task<GetResponse<StaffMemberData>> GetAsync<TRequest>(TRequest request)
    {
        var staffMembers = _domainContext.StaffMembers.ToList();
        return Task.FromResult(new GetResponse<StaffMemberData>(
            _objectMapper.Map<List<StaffMemberEntity>, List<StaffMemberData>>(staffMembers), null
        ));
    }

    public override Task<GetByIdResponse<StaffMemberData>> GetByIdAsync(GetByIdRequest<Guid> request)
    {
        // The first entity whose Id matches is used; if none matches, the response holds null data
        // and a single NotFoundError.
        var staffMember = _domainContext.StaffMembers.FirstOrDefault(staffMember => staffMember.Id == request.Id);
        if (staffMember == null)
        {
            return Task.FromResult(new GetByIdResponse<StaffMemberData>(null, new List<IError> { new NotFoundError() }));
        }
        return Task.FromResult(new GetByIdResponse<StaffMemberData>(
            _objectMapper.Map<StaffMemberEntity, StaffMemberData>(staffMember), null
        ));
    }

    protected override void HandleDeleteConflictEntities(Entity[] entities)
    {
        // OfType keeps only StaffMemberEntity instances, so other entity types in the array are
        // skipped before removal.
        _domainContext.StaffMembers.RemoveAll(entities.OfType<StaffMemberEntity>().ToArray());
    }
}
