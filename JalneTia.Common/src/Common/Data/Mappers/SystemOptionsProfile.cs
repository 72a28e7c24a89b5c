/*
 * Maps SystemOptionsData to SystemOptionEntity and back. Same-named members pair automatically,
 * and differently named ones are bound explicitly.
 */
using AutoMapper;
using Mellatra.Core.Application.SystemOptions.Models;

namespace JalneTia.Common.Data.Mappers;

public class SystemOptionsProfile : Profile
{
    public SystemOptionsProfile()
    {
        // The entity member CalcaulteTaxOnLineItems does not share the data member's name, so it
        // is tied to CalculateTaxOnLineItems here. ReverseMap carries this pairing back the other
        // way.
        CreateMap<SystemOptionsData, SystemOptionEntity>()
            .ForMember(dest => dest.CalcaulteTaxOnLineItems,
                opt => opt.MapFrom(source => source.CalculateTaxOnLineItems))
            .ForMember(dest => dest.CountryCode,
                opt => opt.MapFrom(source => source.CountryCode))
            .ReverseMap();
    }
}
