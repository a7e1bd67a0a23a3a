/*
 * Static helpers for the parameter store on disk. Objects are saved and read as XML in text files
 * named after them, images are loaded without keeping their files open, and files or whole folders
 * can be deleted. A shared default folder, changeable through SetPath, is used whenever an empty
 * path is given. Each method catches its own errors and reports them as false or null instead of
 * throwing.
 */
using System;
using System.IO;
namespace iCamera
{
    public static class FileOperator
    {
        //当前程序文件默认地址
       public static string defaultPath = "D:/Para";
       public static void SetPath(string Path)
       {
           defaultPath = Path;
       }
        //根据地址删除文件
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="path">文件路径</param>
        public static bool DeleteFile(string path)
        {
            try
            {
                // GetAttributes throws for a missing path, which leads to the catch and a false
                // result.
                FileAttributes attr = File.GetAttributes(path);
                // Any directory, whatever other attribute bits it has, is deleted with its contents.
                if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                    Directory.Delete(path, true);
                else
                {
                    File.Delete(path);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        //根据参数地址保存文件，并可保存地址
        /// <summary>
        /// 保存文档
        /// </summary>
        /// <typeparam name="T">参数类型</typeparam>
        /// <param name="para">参数类实例</param>
        /// <param name="Name">文件名</param>
        /// <param name="Path">参数地址</param>
        /// <returns></returns>
        public static bool Save<T>(T para,string Name,string Path="")
        {
            //文件路径
            if (Path == "")
            {
                Path = defaultPath;
            }
            //文件流
            FileStream fs = null;
            // The target is Path/Name.txt. FileMode.Create replaces any existing file, so saving
            // the same name twice keeps only the last content.
            try
            {
                //如果没有文件夹则自动生成一个文件夹
                if (!Directory.Exists(Path))
                    Directory.CreateDirectory(Path);
                //创建文件
                fs = new FileStream(Path + "/" + Name + ".txt", FileMode.Create);
                //创建序列化之后的序列化对象
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(T));
                //将类序列化写入fs中
                xs.Serialize(fs, para);
                //清除缓存
                fs.Flush();
                fs.Close();
                return true;
            }
            catch (Exception ee)
            {
                // The error text goes only to the console; callers see just false.
                Console.WriteLine(ee.Message);
                // fs is still null if the failure came before the stream opened; the nested catch
                // absorbs the exception from calling Close on it.
                try
                {
                    fs.Close();
                }
                catch
                {
 
                }
                return false;
            }
        }
        /// <summary>
        /// 读取参数文件,根据名称和类型读取，输出参数实例para
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Name">参数名</param>
        /// <param name="para">输出参数par</param>
        /// <param name="Path">参数地址</param>
        /// <returns></returns>
        public static bool Read<T>(string Name,out T para,string Path="")
        {
            if (Path == "")
            {
                Path = defaultPath;
            }
            //通过参数文件名得到地址名
            string OneFilePath = Path + "/" + Name + ".txt";
            //声明流文件
            FileStream fi = null;
            // On any failure para keeps this default, which is null for reference types.
            para = default(T);
            // FileMode.Open requires the file to exist, so a missing name fails here and returns
            // false.
            try
            {
                //打开流文件
                fi = new FileStream(OneFilePath, FileMode.Open);
                //创建参数序列化对象，用于反序列化
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(T));
                //将返回文件反序列化，但是返回的参数对象需要转换为T类型
                para = (T)xs.Deserialize(fi);
                //清空缓存
                fi.Flush();
                //关闭文件流
                fi.Close();
                return true;
                
            }
            catch (Exception ex)
            {
            	string s=ex.Message;
                try
                {
                    fi.Close();
                }
                catch
                {
 
                }
                return false;
            }
        }
        /// <summary>
        /// 从IO流中获取一张图片
        /// </summary>
        /// <param name="Path"></param>
        /// <returns></returns>
        public static System.Drawing.Image GetBitmapFromStream(string Path)
        {
            System.Drawing.Image reImg = null;
            
            FileStream fs = null;
            // The whole file is copied into memory before decoding. An Image built by
            // Image.FromStream needs its stream to stay open, so decoding from the in-memory copy
            // lets the file be closed at once.
            try
            {
                //打开文件流，指向该图片文件
                fs = new FileStream(Path, FileMode.Open, FileAccess.Read);
                byte[] byData = new Byte[fs.Length];
                //将fs指向的比特流读入到byData中
                fs.Read(byData, 0, (int)fs.Length);
                //释放文件
                fs.Close();
                //通过流获取图片
                reImg = System.Drawing.Image.FromStream(new MemoryStream(byData));
                //返回图片
                return reImg;
            }
            catch 
            {
                // A missing or undecodable file gives null.
                reImg = null;
                try
                {
                    //尝试手动释放文件
                    fs.Close();
                }
                catch 
                {
 
                }
                return reImg;
            }
            
        }
    }
}
