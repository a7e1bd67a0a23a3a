/*
 * Holds a part's four HALCON matching models, the opposite and positive shape and NCC models,
 * together with its image. These live outside the XML parameter file in the folder PartRootPath +
 * Name. SavePart writes the XML with FileOperator.Save and then writes the image and each model to
 * fixed file names there. ReadPartHalconPar reads the image and models back from those names, and
 * ReleaseResource clears the model handles and disposes the image.
 */
using System;
using HalconDotNet;
using System.Xml.Serialization;

namespace iCamera
{
    public class PartPO : PartBase
    {
        /// <summary>
        /// SavePart writes these as separate files, and ReadPartHalconPar loads them back.
        /// </summary>
        [XmlIgnore] // 通过这个关键字， 让涡虫不去序列化它.
        internal HTuple OppositeShapeModel;
        [XmlIgnore]
        internal HTuple PositiveShapeModel;
        [XmlIgnore]
        internal HTuple OppositeNccModel;
        [XmlIgnore]
        internal HTuple PositiveNccModel;
        [XmlIgnore]
        internal HObject PartImg;

        // 释放资源..
        protected override void ReleaseResource()
        {
            // Each clear runs inside an empty catch, so a handle that cannot be cleared does not
            // stop the release of the others.
            if (OppositeShapeModel != null)
            {
                for (int i = 0; i < OppositeShapeModel.Length; i++)
                {
                    if (OppositeShapeModel != null)
                    {
                        try
                        {
                            HOperatorSet.ClearShapeModel(OppositeShapeModel);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            if (PositiveShapeModel != null)
            {
                for (int i = 0; i < PositiveShapeModel.Length; i++)
                {
                    if (PositiveShapeModel != null)
                    {
                        try
                        {
                            HOperatorSet.ClearShapeModel(PositiveShapeModel);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            if (OppositeNccModel != null)
            {
                for (int i = 0; i < OppositeNccModel.Length; i++)
                {
                    if (OppositeNccModel != null)
                    {
                        try
                        {
                            HOperatorSet.ClearNccModel(OppositeNccModel);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            if (PositiveNccModel != null)
            {
                for (int i = 0; i < PositiveNccModel.Length; i++)
                {
                    if (PositiveNccModel != null)
                    {
                        try
                        {
                            HOperatorSet.ClearNccModel(PositiveNccModel);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // The image is disposed, but the fields keep their references afterwards.
            if (PartImg != null)
                PartImg.Dispose();

            // The base release runs after this class's own handles are freed.
            base.ReleaseResource();
        }
        // 简化读取保存路径的代码..
        protected string PartSavePath()
        {
            // Nothing is inserted between PartRootPath and Name, so PartRootPath must already end
            // with a separator. The result always ends with a slash, so callers append only a
            // file name.
            return PartRootPath + Name + "/";
        }

        public PartPO()
        {
        }

        internal bool ReadPartHalconPar()
        {
            // A missing folder returns false at once, with nothing read and no Dispose call.
            if (!System.IO.Directory.Exists(PartRootPath + Name))
                return false;
            // Each read is tried even after an earlier one fails; the flag ends true only if all
            // five succeed.
            bool bSuccess = true;
            #region 读取图片.
            //halcon模型只能这么读取
            try
            {
                // The name matches the one SavePart writes. For example, PartRootPath "parts/" and
                // Name "A" give "parts/A/A$PartImage".
                HOperatorSet.ReadImage(out PartImg, PartSavePath() + Name + "$PartImage");
            }
            catch (Exception ex)
            {
                bSuccess = false;
            }
            #endregion 读取图片.
            #region  读取模型
            try
            {
                // The four model file names are fixed and match those written by SavePart.
                HOperatorSet.ReadShapeModel(PartSavePath() + "OppositeShape", out OppositeShapeModel);
            }
            catch (Exception ex)
            {
                bSuccess = false;
            }
            try
            {
                HOperatorSet.ReadShapeModel(PartSavePath() + "PositiveShape", out PositiveShapeModel);
            }
            catch (Exception ex) { bSuccess = false; }
            try
            {
                HOperatorSet.ReadNccModel(PartSavePath() + "OppositeNcc", out OppositeNccModel);
            }
            catch (Exception ex)
            {
                bSuccess = false;
            }
            try
            {
                HOperatorSet.ReadNccModel(PartSavePath() + "PositiveNcc", out PositiveNccModel);
            }
            catch (Exception ex)
            {
                bSuccess = false;
            }
            #endregion 读取模型
            // After any failed read, Dispose is called before false is returned.
            if (!bSuccess)
                Dispose();
            return bSuccess;
        }
        /// <summary>
        /// 保存数据的方法..
        /// </summary>
        /// <returns></returns>
        public override bool SavePart()
        {
            // Creates the folder if it is missing, so a first save can write into it.
            if (!System.IO.Directory.Exists(PartRootPath + Name))
                System.IO.Directory.CreateDirectory(PartRootPath + Name);
            bool bSuccess = true;
            // 序列号文件..
            if (!FileOperator.Save<PartPO>(this, Name + "$Par", PartSavePath()))
                bSuccess = false;

            #region 保存模板和模型..
            try
            {
                // Any exception from writing the image, as a bmp, is caught and counted as
                // failure.
                HOperatorSet.WriteImage(PartImg, "bmp", 0, PartSavePath() + Name + "$PartImage");
            }
            catch
            {
                bSuccess = false;
            }
            // A null model counts as failure, yet the remaining models are still written, so a
            // false result may follow some updated files.
            if (OppositeShapeModel != null)
            {
                try
                {
                    HOperatorSet.WriteShapeModel(OppositeShapeModel, PartSavePath() + "OppositeShape");
                }
                catch (Exception ex)
                {
                    bSuccess = false;
                }
            }
            else
            {
                bSuccess = false;
            }
            if (OppositeNccModel != null)
            {
                try
                {
                    HOperatorSet.WriteNccModel(OppositeNccModel, PartSavePath() + "OppositeNcc");
                }
                catch (Exception ex) { bSuccess = false; }
            }
            else
            {
                bSuccess = false;
            }
            if (PositiveShapeModel != null)
            {
                try
                {
                    HOperatorSet.WriteShapeModel(PositiveShapeModel, PartSavePath() + "PositiveShape");
                }
                catch (Exception ex) { bSuccess = false; }
            }
            else
            {
                bSuccess = false;
            }

            if (PositiveNccModel != null)
            {
                try
                {
                    HOperatorSet.WriteNccModel(PositiveNccModel, PartSavePath() + "PositiveNcc");
                }
                catch (Exception ex) { bSuccess = false; }
            }
            else
            {
                bSuccess = false;
            }
            #endregion 保存模板和模型..
            // True only if the XML, the image and all four models were written.
            return bSuccess;
        }
    }
}
