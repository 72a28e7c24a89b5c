/*
 * Map pin for a job, titled with its job number and site address, with an icon coloured by job
 * status and labelled with the job number, at 0,0 without a location.
 */
using Android.Gms.Maps.Model;
using JalneTia.Framework.Extensions;

namespace JalneTia.Views.Map
{
    public class JobAnnotation : MapAnnotation<JobEntity>
    {
        public JobAnnotation(JobEntity item, MapControl mapControl) : base(item, mapControl)
        {
            Title = item.JobNumber;
            SubTitle = item.SiteAddress;

            var bitmap = MapSymbols.GetJobSymbol(item.JobStatus.HighlightColourAsInt, item.JobNumber, ShowLabels, GetDeviceDensity());
            AddMarkerToQueue(bitmap, Item.Location, this);
        }

        protected override LatLng Coordinate => Item.HasLocation ? Item.Location.ToLatLng() : base.Coordinate;
    }
}
