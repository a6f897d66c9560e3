/*
 * Serializable pairing of an AttributeType with the factor that AttributeCtl multiplies by and
 * later divides by.
 */
using System;

namespace Attributes
{
    [Serializable]
    public class AttributeModifier
    {
        public AttributeType attributeType;
        public float amount;

        public AttributeModifier(AttributeType t, float v)
        {
            attributeType = t;
            amount = v;
        }
    }
}
