/*
 * Registers AutoMapper maps that move job notes and their file attachments between note data,
 * stored job note entities and view data. The constructor calls four helpers, each adding the maps
 * for one direction. Going to storage, a note's ParentId becomes the entity's JobId. Coming back,
 * every note and attachment is marked NoteType.Job whatever the entity holds. View models become
 * note data that keeps only attachments in an acceptable processing state.
 */
using System.Linq;
using AutoMapper;
using Mellatra.Core.Application.Messaging.Models.Notes.Enumerations;
using Mellatra.Core.Application.Notes.Enumerations;
using Mellatra.Core.Application.Notes.Models;
using JalneTia.Common.Application.Notes.Models;

namespace JalneTia.Common.Data.Mappers;

public class NoteMapperProfile : Profile
{
    public NoteMapperProfile()
    {
        CreateDataToEntityMap();
        CreateEntityToDataMap();
        CreateDataToViewDataMap();
        CreateViewModelToDataMap();
    }

    private void CreateDataToEntityMap()
    {
        // Note data only maps to job note entities, and ParentId is stored as the job id.
        CreateMap<NoteData, JobNoteEntity>()
            .ForMember(dest => dest.JobId, opt => opt.MapFrom(source => source.ParentId))
            .ForMember(dest => dest.Note, opt => opt.MapFrom(source => source.Text));

        // ReverseMap also registers the entity-to-data direction, turning the JobNoteId and JobId
        // members back into NoteId and ParentId.
        CreateMap<FileAttachmentData, JobNoteAttachmentEntity>()
            .ForMember(dest => dest.Id, opt => opt.MapFrom(source => source.Id))
            .ForMember(dest => dest.JobNoteId, opt => opt.MapFrom(source => source.NoteId))
            .ForMember(dest => dest.JobId, opt => opt.MapFrom(source => source.ParentId))
            .ReverseMap();
    }

    private void CreateEntityToDataMap()
    {
        // FileAttachments is filled by running each element of NoteAttachments through the
        // attachment map registered just below.
        CreateMap<JobNoteEntity, NoteData>()
            .ForMember(dest => dest.ParentId, opt => opt.MapFrom(source => source.JobId))
            .ForMember(dest => dest.Text, opt => opt.MapFrom(source => source.Note))
            .ForMember(dest => dest.NoteType, opt => opt.MapFrom(source => NoteType.Job))
            .ForMember(dest => dest.FileAttachments, opt => opt.MapFrom(source => source.NoteAttachments));

        CreateMap<JobNoteAttachmentEntity, FileAttachmentData>()
            .ForMember(dest => dest.Id, opt => opt.MapFrom(source => source.Id))
            .ForMember(dest => dest.NoteId, opt => opt.MapFrom(source => source.JobNoteId))
            .ForMember(dest => dest.ParentId, opt => opt.MapFrom(source => source.JobId))
            .ForMember(dest => dest.NoteType, opt => opt.MapFrom(source => NoteType.Job));
    }

    private void CreateDataToViewDataMap()
    {
        // The members are matched by name in both directions, because neither map has any
        // ForMember setup.
        CreateMap<FileAttachmentData, FileAttachmentViewData>()
            .ReverseMap();
    }

    /// <summary>
    /// ParentType supplies NoteType. For example, two attachments, one FileOversized and one in a
    /// state outside the four excluded ones, give note data with one attachment in an array.
    /// </summary>
    private void CreateViewModelToDataMap()
    {
        // Attachments still uploading, whose upload failed or that processing refused (blacklisted
        // or oversized) are left out of the note data, since the server has no file for them.
        CreateMap<BaseNoteDetailViewModel, NoteData>()
            .ForMember(dest => dest.NoteType, opt => opt.MapFrom(source => source.ParentType))
            .ForMember(dest => dest.FileAttachments, opt => opt.MapFrom(source => source.FileAttachmentsViewData.Where(viewData => viewData.LastProcessingState != NoteProcessingState.Uploading
                && viewData.LastProcessingState != NoteProcessingState.UploadFailed
                && viewData.LastProcessingState != NoteProcessingState.FileBlacklisted
                && viewData.LastProcessingState != NoteProcessingState.FileOversized).ToArray()));
    }
}
