/*
 * Declares the vendor property identifiers, numbered from 0 in the order listed with
 * KSPROPERTY_LP1_LAST equal to the final one, and the GUID of their property set; PtzModule passes
 * the GUID and the version id to IKsPropertySet.Get.
 */
using System;
using DsNetSnap;

namespace BraraVia.PanTiltZoom
{
    class LogitechDef
    {
        public enum KSPROPERTY_LP1_PROPERTY
        {
            KSPROPERTY_LP1_VERSION,
            KSPROPERTY_LP1_DIGITAL_PAN,
            KSPROPERTY_LP1_DIGITAL_TILT,
            KSPROPERTY_LP1_DIGITAL_ZOOM,
            KSPROPERTY_LP1_DIGITAL_PANTILTZOOM,
            KSPROPERTY_LP1_EXPOSURE_TIME,
            KSPROPERTY_LP1_FACE_TRACKING,
            KSPROPERTY_LP1_LED,
            KSPROPERTY_LP1_FINDFACE,
            KSPROPERTY_LP1_LAST = KSPROPERTY_LP1_FINDFACE
        };

        public static readonly Guid PROPSETID_LOGITECH_PUBLIC1 =
        new Guid(0xcaae4966, 0x272c, 0x44a9, 0xb7, 0x92, 0x71, 0x95, 0x3f, 0x89, 0xdb, 0x2b);
    };

}
