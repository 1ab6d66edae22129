// Stand-in for Procedural UI Image's modifier base: gives subclasses the image's Graphic and asks them for the corner radii.
using System;

namespace UnityEngine.UI.ProceduralImage
{
    [DisallowMultipleComponent]
    public abstract class ProceduralImageModifier : MonoBehaviour
    {
        private Graphic graphic;

        /// <summary>The Graphic on the same object, looked up once it is there.</summary>
        protected Graphic _Graphic
        {
            get
            {
                if (graphic == null)
                {
                    graphic = GetComponent<Graphic>();
                }
                return graphic;
            }
        }

        /// <summary>Corner radii (x, y, z, w) for an image of this size.</summary>
        public abstract Vector4 CalculateRadius(Rect imageRect);
    }

    /// <summary>The name a modifier is listed under in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ModifierIDAttribute : Attribute
    {
        public ModifierIDAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
