/*
 * Single shared access point for parts stored on disk, each in its own folder named after the part
 * under PartBase.PartRootPath. Part names come from the subfolders. A part is loaded from its
 * "Name$Par" XML file followed by its HALCON data, and its image comes from "Name$PartImage.bmp".
 * ReadParts loads every listed folder and skips any that fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
namespace iCamera
{
    public class PartManager
    {
        private static PartManager obj = null;
        //此类是唯一类，参数获取和存储的接口，单例模式
        private PartManager()
        {

        }
        public static PartManager Instance
        {
            get
            {
                if (obj == null)
                    obj = new PartManager();
                return obj;
            }
        }
        public bool GetPartImage(string Part, out Image partImage)
        {
            // For a part named A1 this reads D:/PcbParts/A1/A1$PartImage.bmp.
            partImage = FileOperator.GetBitmapFromStream(PartBase.PartRootPath + Part + "/" + Part + "$PartImage.bmp");
            if (partImage != null)
                return true;
            return false;
        }
        /// <summary>
        /// 产品是否存在
        /// </summary>
        /// <param name="PartName"></param>
        /// <returns></returns>
        public bool IsPartExsit(string PartName)
        {
            return Directory.Exists(PartBase.PartRootPath + PartName);
        }
        public bool DeletePart(string PartName)
        {
            // The part path is a folder, so it is deleted recursively with all its files.
            return FileOperator.DeleteFile(PartBase.PartRootPath + PartName);
        }
        /// <summary>
        /// 获取已经存在的项目名称
        /// </summary>
        /// <returns></returns>
        public List<string> GetPartNames()
        {
            string path = PartBase.PartRootPathWithoutLast;
            DirectoryInfo root = new DirectoryInfo(path);
            // Only direct subfolders are listed; GetDirectories throws if the root folder does not
            // exist.
            DirectoryInfo[] SubDirectoryInfo = root.GetDirectories();
            List<string> NameList = new List<string>();
            for (int i = 0; i <= SubDirectoryInfo.Length - 1; i++)
            {
                if (Directory.Exists(SubDirectoryInfo[i].FullName))
                    if (SubDirectoryInfo[i].Name !=  null && SubDirectoryInfo[i].Name.Trim() != "")
                        NameList.Add(SubDirectoryInfo[i].Name);
            }
            return NameList;
        }
        /// <summary>
        /// Static and shared by all callers, so no two part reads run at the same time.
        /// </summary>
        static object ReadPartLock = new object();
        /// <summary>
        /// 按照名字读取工件
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Part"></param>
        /// <returns></returns>
        public bool ReadPart(string Name, out PartPO Part)
        {
            lock (ReadPartLock)
            {
                Part = new PartPO();
                Part.Name = Name;
                // Read appends ".txt", giving D:/PcbParts/Name/Name$Par.txt; the object created
                // above is replaced by the deserialized one.
                if (!FileOperator.Read<PartPO>(Part.Name + "$Par", out Part, PartBase.PartRootPath + Part.Name + "/"))
                {
                    return false;
                }
                // If loading the HALCON data fails, the part is disposed and false is returned.
                if (!Part.ReadPartHalconPar())
                {
                    Part.Dispose();
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// 读取文件夹中的所有工件
        /// </summary>
        /// <returns></returns>
        public List<PartPO> ReadParts()
        {
            List<string> NameList = GetPartNames();
            List<PartPO> Parts = new List<PartPO>();
            for (int i = 0; i <= NameList.Count - 1; i++)
            {
                PartPO Part;
                // Parts that fail to load are left out, so the result can be shorter than the name
                // list.
                if (ReadPart(NameList[i], out Part))
                    Parts.Add(Part);
            }
            return Parts;
        }

    }
}
