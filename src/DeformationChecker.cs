/*
 * Stores a fitted image-to-map model, a spatial reference and u/v limits for deformation checks.
 * The constructors only store these values. The parameterless one fills in just the spatial
 * reference.
 */
using OSGeo.OSR;

namespace ZalsaTec
{
    
    public class DeformationChecker
    {

        SpatialReference srs;

        double uMin, uMax, vMin, vMax;
        double xMin, xMax, yMin, yMax;


        LSFitImageToMap lsFit;


        public DeformationChecker()
        {
            srs = new SpatialReference("");
        }

        public DeformationChecker(LSFitImageToMap LSfit, SpatialReference SRS, double Umin, double Umax, double Vmin, double Vmax)
        {
            lsFit = LSfit;
            srs = SRS; //allow xforming to whatever srs we want

            uMin = Umin; uMax = Umax; vMin = Vmin; vMax = Vmax;
        }


    }

}
