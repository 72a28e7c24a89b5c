/*
 * Registers an AutoMapper map from TaxRateEntity to TaxRateData and its reverse, pairing members
 * by name.
 */
using AutoMapper;
using Mellatra.Core.Application.Settings.Models;

namespace JalneTia.Common.Data.Mappers;

public class SettingsMapperProfile : Profile
{
    public SettingsMapperProfile()
    {
        CreateMap<TaxRateEntity, TaxRateData>()
            .ReverseMap();
    }
}
