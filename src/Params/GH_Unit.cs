/*
 * Wraps an Instance_Unit as bakeable geometry. The unit can be tied to a Rhino block instance
 * through ReferenceID. Every path from a block goes through SetByBlock, which looks up the
 * prototype by definition id with AlphaManager.Of and converts the insertion point and transform.
 * Write stores either the reference guid alone or the unit's id, proxy name, location and
 * orientation, and Read mirrors that choice. A referenced unit gets its value back from the
 * document through LoadGeometry. Transform and Morph return the same object unchanged.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

using System;
using System.Linq;


using Alpha_Build.Kernel;
using Alpha_Build.Kernel.Primitive;
using Alpha_Build.Kernel.Primitive.Frames;
using Alpha_Build.Kernel.Arrangement;

namespace Alpha_Build.Params
{
    public class GH_Unit : GH_GeometricGoo<Instance_Unit>, IGH_BakeAwareData
    {

        public GH_Unit() { m_value = new Instance_Unit(); }
        /// <summary>
        /// An empty ReferenceID marks a unit with no block behind it, which is what makes Write
        /// store the full unit.
        /// </summary>
        public GH_Unit(Instance_Unit unit) { m_value = unit; ReferenceID = Guid.Empty; }

        public GH_Unit(InstanceObject block) => SetByBlock(block);
       
        

        /// <summary>
        /// A unit without a prototype proxy counts as invalid, even if it has other data.
        /// </summary>
        public override bool IsValid => m_value?.Proxy != null;
       
        public override BoundingBox Boundingbox => m_value.GetBoundingBox();

        public override string TypeName => "InstaUnit";

        public override string TypeDescription => "IU desc";

        public override void ClearCaches() { }

        public override Instance_Unit Value => m_value;

        /// <summary>
        /// The filled square marks referenced geometry and the hollow one an unreferenced unit.
        /// </summary>
        public override string ToString() => (m_value != null) ? (IsReferencedGeometry ? "▪ " : "▫ ") + m_value?.ToString() : "Invalid Unit";

        public sealed override System.Guid ReferenceID { get; set; }

        private Point3d[] Vertexis => m_value.Vertices.ToPoints();

        public Point3d[] GetVertexGrips(double offset) {
            // The corner shrink vectors are rotated to match the unit's orientation and scaled by
            // offset divided by AlphaManager.GlobalScope. Each vertex then moves by the vector at
            // the same index.
            var cycled = QuadCorner.ShrinkVectors.Cycled(m_value.Orientation).ToScaledVectors(offset / AlphaManager.GlobalScope);

            
            return Vertexis.Select((p, i) => p+cycled[i]).ToArray(); 
        }

        public override bool CastFrom(object source)
        {
            if (source == null) return false;

            switch (source)
            {
                case GH_Guid gH_Guid:
                    // ReferenceID is set before the lookup, so it keeps the guid even when the
                    // lookup or SetByBlock throws and the cast returns false.
                    ReferenceID = gH_Guid.Value;
                    try
                    {
                   
                        InstanceObject io = AlphaManager.Find(ReferenceID);
                        SetByBlock(io);

                        return true;
                    }
                    catch (Exception e)
                    {
                        
                        
                        return false;
                    }
                    
                case Instance_Unit unit:
                    m_value = unit; return true;
                case GH_Block_Instance bm:
                    SetByBlock(bm); return true;
                case GH_GeometricGoo<InstanceObject> rhino_block:
                    SetByBlock(rhino_block.Value); return true;
            }
            return base.CastFrom(source);
        }

        public override bool CastTo<Q>(ref Q target)
        {
            
            
            //Instance_Unit object here
            if (typeof(Q).IsAssignableFrom(typeof(Instance_Unit))) { target = (Q)(object)m_value; return true; }

            if (typeof(Q).IsAssignableFrom(typeof(GH_Point)))
            {
                target = (Q)(object)new GH_Point(m_value.Center);
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_Vector)))
            {
                // The vector is the bounding box diagonal, which runs from the minimum corner to
                // the maximum corner.
                target = (Q)(object)new GH_Vector(Boundingbox.Diagonal);
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_QTM)))
            {
                target = (Q)(object)new GH_QTM(m_value.Orientation);
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_Transform)))
            {
                target = (Q)(object)new GH_Transform(m_value.GetTransform());
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_Integer)))
            {
                target = (Q)(object)new GH_Integer(m_value.Id);
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_Prototype)))
            {
                target = (Q)(object)new GH_Prototype(m_value.Proxy.ID);
                return true;
            }

            // Asking for a generic geometry wrapper gives the bounding box center as a point.
            if (typeof(Q).IsAssignableFrom(typeof(GH_GeometricGooWrapper)))
            {
                target = (Q)(object)new GH_Point( Boundingbox.Center);
                return true;
            }
            // Types not listed here fail outright and never reach the base cast.
            target = default;
            return false;
        }

        public override IGH_Goo Duplicate() => MemberwiseClone() as IGH_Goo;

        public override IGH_GeometricGoo DuplicateGeometry() => MemberwiseClone() as IGH_GeometricGoo;

        /// <summary>
        /// The transform argument is ignored, and the untransformed box comes back.
        /// </summary>
        public override BoundingBox GetBoundingBox(Transform xform) => Boundingbox;

        public override IGH_GeometricGoo Transform(Transform xform) => this;

        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => this;

        private void SetByBlock(GH_Block_Instance bm)
        {
            ReferenceID = bm.ReferenceID;
            // The -1 is passed as the unit id for every unit built from a block, so such units
            // share that id.
            m_value = Instance_Unit.FromBlock(-1,
                AlphaManager.Of(
                    bm.DEF.Value.Id),
                    bm.Anchor.ToXY(),
                    bm.Xform.AlphaXForm());

        }

        private void SetByBlock(InstanceObject block)
        {
            ReferenceID = block.Id;
            var def = AlphaManager.Of(block.InstanceDefinition.Id);
            m_value = Instance_Unit.FromBlock(-1, def,
                    block.InsertionPoint.ToXY(), block.InstanceXform.AlphaXForm());
        }

        public override bool LoadGeometry(RhinoDoc doc)
        {

            try
            {
                // FindId by the stored guid. If the result is not an InstanceObject, the cast
                // throws; if it is null, SetByBlock throws. Either way the catch returns false.
                var io = doc.Objects.FindId(ReferenceID);
                SetByBlock((InstanceObject)io);
                return true;
            }
            catch (Exception e) { return false; }
        }

        #region IO

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // A referenced unit writes only the flag and its guid, leaving out its id, proxy and
            // transform.
            if (ReferenceID != Guid.Empty) {
                writer.SetBoolean(Termin.IsRef.ToString(),true);
                writer.SetGuid(Termin.RefID.ToString(),ReferenceID);
                
                return true; }

            writer.SetBoolean(Termin.IsRef.ToString(),false);
            var iu = m_value;

            //ID
            writer.SetInt32(Termin.ID.ToString(), iu.Id);

            

            //Proxy Name
            if (iu.Proxy == null) return false;
            // The ID entry has already been written when a missing proxy makes this return false.
            writer.SetString(Termin.Name.ToString(), iu.Proxy.Name);

            var transformKey = Termin.Transform.ToString();

            //Frame
            var loc = iu.Bound.Location;
            // The transform key holds three indexed integers: 0 is X, 1 is Y, 2 is the orientation
            // code.
            writer.SetInt32(transformKey, 0, loc.X);
            writer.SetInt32(transformKey, 1, loc.Y);
            writer.SetInt32(transformKey, 2, iu.Orientation.GetHashCode());
            

            return true;
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            if (reader.GetBoolean(Termin.IsRef.ToString()))
            {
                ReferenceID = reader.GetGuid(Termin.RefID.ToString());
                return true;
            }
            

            
            try
            {
                var id = reader.GetInt32(Termin.ID.ToString());
                // The proxy is found again by name through AlphaManager, so a name with no loaded
                // prototype makes Read return false.
                var proxy = AlphaManager.Of(reader.GetString(Termin.Name.ToString()));

                if(proxy == null) return false;

                var transformKey = Termin.Transform.ToString();
                var t_loc = new XY(reader.GetInt32(transformKey, 0), reader.GetInt32(transformKey, 1));
                // This undoes the GetHashCode integer written for the orientation in Write.
                var t_qtm = (QTM)reader.GetInt32(transformKey, 2);

                m_value = new Instance_Unit(id,
                    t_loc,
                    t_qtm,
                    proxy);

                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
        

        #region bake

        public bool BakeGeometry(RhinoDoc doc, ObjectAttributes att, out Guid obj_guid)
        {

            // Adds a block instance of the proxy's definition index, placed with the unit's
            // transform, and always reports success.
            obj_guid = doc.Objects.AddInstanceObject(m_value.Proxy.Def.Index, m_value.GetTransform(), att);
            return true;
            
        }
        #endregion
    }
}
