/*
 * Declares concrete, non-generic subclasses of the generic SerializableDictionary, one per key and
 * value pairing, each marked Serializable so Unity can hold them as field types. None adds
 * members; all behaviour comes from the base class.
 */
namespace ElleLin
{
    using CalraNex;
    using System;


    [Serializable]
    public class StringToTownTemplateDictionary : SerializableDictionary<string, TownTemplate>
    {
    }

    [Serializable]
    public class ProducerTypeToProducerTemplateDictionary : SerializableDictionary<ProducerType, ProducerTemplate>
    {
    }

    [Serializable]
    public class RegionTypeToRegionTemplateDictionary : SerializableDictionary<RegionName, RegionTemplate>
    {
    }

    [Serializable]
    public class StringToStringCollectionDictionary : SerializableDictionary<string, StringCollection>
    {
    }

    [Serializable]
    public class StringToStringArrayDictionary : SerializableDictionary<string, string[]>
    {
    }

    [Serializable]
    public class StringToStringDictionary : SerializableDictionary<string, string>
    {
        
    }

    /// <summary>
    /// The values are Condition objects rather than one of the template types most dictionaries
    /// here hold.
    /// </summary>
    [Serializable]
    public class UnlockConditionTypeToConditionTemplateDictionary : SerializableDictionary<UnlockConditionType, Condition>
    {

    }

    [Serializable]
    public class ProductTypeToProductTemplateDictionary : SerializableDictionary<ProductType, ProductTemplate>
    {

    }

    [Serializable]
    public class StringToTutorialTemplateDictionary : SerializableDictionary<string, TutorialTemplate>
    {

    }
    
    [Serializable]
    public class ProducerTypeToFloatDictionary : SerializableDictionary<ProducerType, float>
    {

    }
    
    [Serializable]
    public class UsageDictionary : SerializableDictionary<UsageType, UsesPerLevel>
    {

    }

    /// <summary>
    /// Maps each boss town type to a Unity Sprite asset.
    /// </summary>
    [Serializable]
    public class BossTownIconsDictionary : SerializableDictionary<BossTownType, UnityEngine.Sprite>
    {

    }
    
    /// <summary>
    /// The keys are floats, so a lookup succeeds only on an exact float match.
    /// </summary>
    [Serializable]

    public class FloatToRegionNameDictionary : SerializableDictionary<float, RegionName>
    {

    }


    /// <summary>
    /// Maps in the opposite direction to FloatToRegionNameDictionary, from region to float.
    /// </summary>
    [Serializable]
    public class RegionNameToFloatDictionary : SerializableDictionary<RegionName, float>
    {

    }

}
