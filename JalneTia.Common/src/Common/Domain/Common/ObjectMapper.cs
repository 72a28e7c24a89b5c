/*
 * Wraps one AutoMapper mapper, built from five registered profiles, behind IObjectMapper. Both Map
 * overloads forward to that single mapper, so any type pair they handle must be covered by one of
 * those profiles.
 */
using AutoMapper;
using Mellatra.Core.Data.Common.Interfaces;
using JalneTia.Common.Data.Mappers;
using IMapper = AutoMapper.IMapper;

namespace JalneTia.Common.Domain.Common;

public class ObjectMapper : IObjectMapper
{
    private readonly IMapper _mapper;

    public ObjectMapper()
    {
        // The configuration is built per ObjectMapper instance; a type pair absent from these
        // profiles fails when Map is called, not here.
        var config = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<JobMapperProfile>();
            cfg.AddProfile<NoteMapperProfile>();
            cfg.AddProfile<SettingsMapperProfile>();
            cfg.AddProfile<StaffMemberProfile>();
            cfg.AddProfile<SystemOptionsProfile>();
        });

        _mapper = new Mapper(config);
    }

    public TDestination Map<TSource, TDestination>(TSource source)
        where TSource : class
        where TDestination : class
    {
        return _mapper.Map<TDestination>(source);
    }

    public TDestination Map<TSource, TDestination>(TSource source, TDestination destination)
        where TSource : class
        where TDestination : class
    {
        // Fills the given destination object instead of creating a new one, then returns the
        // result.
        var result = _mapper.Map<TSource, TDestination>(source, destination);

        return result;
    }
}
