using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

//Serializable Public Class 가 아니면 저장 불가능!

//static 클래스는 악명 높은 전역 변수이므로 읽기 전용 static 이외에는 추가에 신중해야 한다.

public static class FileHelper
{
    public static readonly char[] LineSeparator = { '\n' };
    //케릭터 배열을 스트링으로 변환 타입 변환 참조 위치를 바꿀 수 없음.
    //readonly 라서 배열의 요소를 변경할 수는 있음.    

    public static string GetPath(string fileName)
    {
        return string.Format("{0}/{1}", Application.persistentDataPath, fileName);
    }
    public static string GetOrCreatePath(string fileName)
    {
        string path = FileHelper.GetPath(fileName);
        try
        {
            if (Directory.Exists(path) == false)
            {
                Directory.CreateDirectory(path);
            }
        }
        catch (IOException)
        {
            // Only IOException is caught; callers get an empty string and must check for it.
            path = string.Empty;
        }
        return path;
    }
    public static bool Exists(string fileName)
    {
        string path = FileHelper.GetPath(fileName);
        return File.Exists(path);
    }
    public static void Delete(string fileName)
    {
        string path = FileHelper.GetPath(fileName);
        File.Delete(path);
    }

    public static bool DeleteDirectory(string path)
    {
        path = FileHelper.GetPath(path);
        if (Directory.Exists(path) == true)
        {
            Directory.Delete(path, true);
            File.Delete(path + ".meta");
            //메타 파일을 삭제해줘야 Project 폴더에 남지 않음.
            return true;
        }
        return false;
    }

    public static string LoadText(string fileName)
    {
        string path = FileHelper.GetPath(fileName);
        if (File.Exists(path) == true)
        {
            return File.ReadAllText(path);
        }
        // A missing file and an empty file both give an empty string.
        return string.Empty;
    }

    public static string[] ReadLines(string path)
    {      
        path = FileHelper.GetPath(path);       
        string text = File.ReadAllText(path);
        // An empty file gives null rather than an empty array.
        if (string.IsNullOrEmpty(text) == true)
            return null;

        // Splits on '\n' only, so a '\r' from CRLF endings stays on each line; blank lines are
        // dropped.
        return text.Split(FileHelper.LineSeparator, StringSplitOptions.RemoveEmptyEntries);
        //디렉토리가 없으면 Exception 발생!!
    }


    /// <summary>
    /// Unlike the other methods, path is used as given and is not joined with persistentDataPath.
    /// Returns null when the folder is missing or empty, but an empty list when every file is
    /// filtered out.
    /// </summary>
    public static List<string> GetFileNames(string path, string extension)
    {
        if (Directory.Exists(path) == false)
        {
            return null;
        }

        string[] files = Directory.GetFiles(path);
        int length = files.Length;
        if (length == 0)
        {
            return null;
        }

        List<string> tempList = new List<string>();
        for (int i = 0; i < length; ++i)
        {
            string file = files[i];

            // Skips any path containing ".meta" past its first character, so Unity meta files are
            // never listed.
            int index = file.LastIndexOf(".meta");
            if (index > 0)
            {
                continue;
            }

            index = file.LastIndexOf(extension);
            if (index > 0)
            {
                // Returns the bare name without folder or extension: with separator '/',
                // "Save/map.dat" and ".dat" give index 8, begin 5, result "map".
                int begin = file.LastIndexOf(Path.DirectorySeparatorChar, index) + 1;
                tempList.Add(file.Substring(begin, index - begin));   //마지막 글자는 포함 안함.
            }
        }

        return tempList;
    }

    //Save 와 Load는 스크립터블 형식.(serializable 클래스)

    public static bool Save<T>(T data, string fileName) where T : class //DataType 이 클래스면 true
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(FileHelper.GetPath(fileName));

        bf.Serialize(file, data);
        file.Close();

        return true;
    }
    public static T Load<T>(string fileName) where T : class
    {
        string path = FileHelper.GetPath(fileName);
        if (File.Exists(path) == true)
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(path, FileMode.Open);

            // Throws InvalidCastException if the stored object is not a T.
            T data = (T)bf.Deserialize(file);
            file.Close();
            return data;
        }
        return null;
    }

    public static T LoadResourcesBinary<T>(string filename) where T : class
    {
        TextAsset text = Resources.Load<TextAsset>(filename);
        if (text != null)
        {
            BinaryFormatter bf = new BinaryFormatter();
            //SAVE 하기위해서는 FileStream 을 써서 파일 시스템에 접근해야 하기 때문에, The DataMap File is not accessible 발생
            MemoryStream file = new MemoryStream(text.bytes);

            T data = (T)bf.Deserialize(file);
            file.Close();
            return data;
        }
        return null;
    }
}
