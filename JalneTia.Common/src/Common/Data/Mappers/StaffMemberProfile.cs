/*
 * Registers an AutoMapper map from StaffMemberData to StaffMemberEntity and its reverse, pairing
 * members by name.
 */
using AutoMapper;
using Mellatra.Core.Application.StaffMembers.Models;

namespace JalneTia.Common.Data.Mappers;

public class StaffMemberProfile : Profile
{
    public StaffMemberProfile()
    {
        CreateMap<StaffMemberData, StaffMemberEntity>()
            .ReverseMap();
    }
}
