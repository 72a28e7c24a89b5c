/*
 * Registers AutoMapper maps from the job and job-timer entities to their data models, copying the
 * customer's name onto the brief job data or null when there is no customer.
 */
using AutoMapper;
using Mellatra.Core.Application.Jobs.Models;

namespace JalneTia.Common.Data.Mappers;

public class JobMapperProfile : Profile
{
    public JobMapperProfile()
    {
        CreateMap<JobEntity, JobBriefData>()
            .ForMember(dest => dest.CustomerName, opt => opt.MapFrom(source => source.Customer != null ? source.Customer.CustomerName : null));

        CreateMap<JobTimerEntity, JobTimerData>();
    }
}
