/*
 * Stores a full set of Ladybug post-processing and tone mapping settings so they can be saved to
 * and loaded from an XML file. The two structs mirror LadybugAdjustmentParameters and
 * LadybugToneMappingParams member for member but expose them as properties, the shape
 * XmlSerializer writes. The set and get methods convert between each mirror and its Ladybug struct
 * by copying every member. ReadFromFile and WriteToFile serialize the whole object, including the
 * sharpening and false color flags, and report no failure to the caller.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Telviren.SDK.Decoding.Ladybug;

namespace Telviren.SDK.Decoding
{
  /// <summary>
  /// Serializable copy of LadybugAdjustmentParameters whose member names and types match, so set
  /// and get can copy one to one. Adding a member here needs a matching line in both conversion
  /// methods.
  /// </summary>
  public struct TelvirenLadybugAdjustmentParameters
  {
    public bool doAdjustment { get; set; }
    public bool blackLevelAdjustmentType { get; set; } // false if auto
    public float blackLevel { get; set; } // if manual
    public LadybugGainAdjustmentType gainAdjustmentType { get; set; } 
    public LadybugAutoExposureRoi gainRoi { get; set; }
    public bool considerGammaInGainAdjustment { get; set; }
    public float gainManualValue { get; set; }
    public float exposureTarget { get; set; }
    public float exposureCompensation { get; set; }
    public LadybugAdjustmentType whiteBalanceAdjustmentType { get; set; }
    public float gainRed_ManualValue { get; set; }
    public float gainBlue_ManualValue { get; set; }
    public bool gammaAdjustmentType { get; set; } // false if Pointwise               
    public float gammaManualValue { get; set; }
    public LadybugSmearCorrectionType smearAlgo { get; set; }
    public bool noiseReduction { get; set; }
    public float saturation { get; set; }
    //For dynamic black and white level adjustment:
    public LadybugAdjustmentType blackLevellingType { get; set; }
    public LadybugAdjustmentType whiteLevellingType { get; set; }
    public double blackPointManual { get; set; }
    public double whitePointManual { get; set; }
  }

  /// <summary>
  /// Serializable copy of LadybugToneMappingParams, converted by setToneMappingParams and
  /// getToneMappingParams.
  /// </summary>
  public struct TelvirenLadybugToneMappingParams
  {
    public double dCompressionScale { get; set; }
    public double dLocalAreaSize { get; set; }
    public LadybugToneMappingMode toneMappingMode { get; set; }
  }

  [Serializable]
  public class TelvirenLadybugFullAdjustmentParameters
  {
    /// <summary>
    /// A struct-typed property hands out a copy, so changing one member means reading the value,
    /// editing it and assigning it back. Assigning to postProcessingParams.blackLevel directly does
    /// not compile.
    /// </summary>
    public TelvirenLadybugAdjustmentParameters postProcessingParams { get; set; }
    public TelvirenLadybugToneMappingParams toneMappingParams { get; set; }

    public bool isSharpeningEnabled { get; set; }
    public bool isFalseColorRemovalEnabled { get; set; }

    /// <summary>
    /// Replaces the whole stored struct; earlier values are discarded, not merged.
    /// </summary>
    public void setPostProcessingParams(LadybugAdjustmentParameters parameters)
    {
      postProcessingParams = new TelvirenLadybugAdjustmentParameters
      {
        doAdjustment = parameters.doAdjustment,
        blackLevelAdjustmentType = parameters.blackLevelAdjustmentType,
        blackLevel = parameters.blackLevel,
        gainAdjustmentType = parameters.gainAdjustmentType,
        gainRoi = parameters.gainRoi,
        considerGammaInGainAdjustment = parameters.considerGammaInGainAdjustment,
        gainManualValue = parameters.gainManualValue,
        exposureTarget = parameters.exposureTarget,
        exposureCompensation = parameters.exposureCompensation,
        whiteBalanceAdjustmentType = parameters.whiteBalanceAdjustmentType,
        gainRed_ManualValue = parameters.gainRed_ManualValue,
        gainBlue_ManualValue = parameters.gainBlue_ManualValue,
        gammaAdjustmentType = parameters.gammaAdjustmentType,
        gammaManualValue = parameters.gammaManualValue,
        smearAlgo = parameters.smearAlgo,
        noiseReduction = parameters.noiseReduction,
        saturation = parameters.saturation,
        blackLevellingType = parameters.blackLevellingType,
        whiteLevellingType = parameters.whiteLevellingType,
        blackPointManual = parameters.blackPointManual,
        whitePointManual = parameters.whitePointManual
      };
    }

    public LadybugAdjustmentParameters getPostProcessingParams()
    {
      //Note: Because these are all value types, 
      //      we cannot just return the contents of the new structure without
      //      this gigantic conversion process.
      LadybugAdjustmentParameters retv = new LadybugAdjustmentParameters
      {
        doAdjustment = postProcessingParams.doAdjustment,
        blackLevelAdjustmentType = postProcessingParams.blackLevelAdjustmentType,
        blackLevel = postProcessingParams.blackLevel,
        gainAdjustmentType = postProcessingParams.gainAdjustmentType,
        gainRoi = postProcessingParams.gainRoi,
        considerGammaInGainAdjustment = postProcessingParams.considerGammaInGainAdjustment,
        gainManualValue = postProcessingParams.gainManualValue,
        exposureTarget = postProcessingParams.exposureTarget,
        exposureCompensation = postProcessingParams.exposureCompensation,
        whiteBalanceAdjustmentType = postProcessingParams.whiteBalanceAdjustmentType,
        gainRed_ManualValue = postProcessingParams.gainRed_ManualValue,
        gainBlue_ManualValue = postProcessingParams.gainBlue_ManualValue,
        gammaAdjustmentType = postProcessingParams.gammaAdjustmentType,
        gammaManualValue = postProcessingParams.gammaManualValue,
        smearAlgo = postProcessingParams.smearAlgo,
        noiseReduction = postProcessingParams.noiseReduction,
        saturation = postProcessingParams.saturation,
        blackLevellingType = postProcessingParams.blackLevellingType,
        whiteLevellingType = postProcessingParams.whiteLevellingType,
        blackPointManual = postProcessingParams.blackPointManual,
        whitePointManual = postProcessingParams.whitePointManual
      };
      return retv;
    }

    public void setToneMappingParams(LadybugToneMappingParams parameters)
    {
      toneMappingParams = new TelvirenLadybugToneMappingParams
      {
        dCompressionScale = parameters.dCompressionScale,
        dLocalAreaSize = parameters.dLocalAreaSize,
        toneMappingMode = parameters.toneMappingMode
      };
    }

    /// <summary>
    /// Returns a fresh struct on each call, so edits to the result do not affect this object until
    /// the result is passed back to setToneMappingParams.
    /// </summary>
    public LadybugToneMappingParams getToneMappingParams()
    {
      LadybugToneMappingParams retv = new LadybugToneMappingParams
      {
        dCompressionScale = toneMappingParams.dCompressionScale,
        dLocalAreaSize = toneMappingParams.dLocalAreaSize,
        toneMappingMode = toneMappingParams.toneMappingMode
      };
      return retv;
    }

    /// <summary>
    /// Loads into this existing instance rather than returning a new one, copying the four
    /// top-level properties from the deserialized object.
    /// </summary>
    public void ReadFromFile(string fileName)
    {
      // Any failure, such as a missing file or malformed XML, is swallowed. Callers cannot tell a
      // failed load from a successful one except by the values.
      try
      {
        XmlSerializer deserializer = new XmlSerializer(typeof(TelvirenLadybugFullAdjustmentParameters));
        FileStream fs = new FileStream(fileName, FileMode.Open);
        // If the cast yields null, the next line throws NullReferenceException, which the catch
        // absorbs and leaves this object unchanged.
        TelvirenLadybugFullAdjustmentParameters deserializedParameters =
                                    deserializer.Deserialize(fs) as TelvirenLadybugFullAdjustmentParameters;
        postProcessingParams = deserializedParameters.postProcessingParams;
        toneMappingParams = deserializedParameters.toneMappingParams;
        isSharpeningEnabled = deserializedParameters.isSharpeningEnabled;
        isFalseColorRemovalEnabled = deserializedParameters.isFalseColorRemovalEnabled;
        fs.Dispose();
      }
      catch (Exception)
      {
      }
    }

    public void WriteToFile(string fileName)
    {
      try
      {
        XmlSerializer serializer = new XmlSerializer(typeof(TelvirenLadybugFullAdjustmentParameters));
        // FileMode.Create truncates an existing file or creates a new one. A failure to open or
        // write is swallowed, as in ReadFromFile.
        FileStream ofs = new FileStream(fileName, FileMode.Create);
        // Serializes this instance, so both mirror structs and both flags end up in the XML.
        serializer.Serialize(ofs,this);
        ofs.Dispose();
      }
      catch (Exception)
      {
      }
    }
  }
}
