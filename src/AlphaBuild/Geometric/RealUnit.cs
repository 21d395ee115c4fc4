/*
 * Rhino instance-reference geometry for a definition id placed by a transform, with no added
 * behaviour.
 */
using System;
using Rhino.Geometry;

namespace Alpha_Build.AlphaBuild.Geometric;



public class RealUnit : InstanceReferenceGeometry
{
    public RealUnit( Guid instanceDefinitionId, Transform transform) : base(instanceDefinitionId, transform)
    {
    }
}
