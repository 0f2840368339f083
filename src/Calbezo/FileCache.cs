/*
 * Downloads files on background threads and stores them under a root directory in a checked
 * format. Each file holds a SHA-1 hash of a fixed seed plus the content, then the content length
 * as a 4-byte int, then the content. A locked status table tracks each name, so one name is not
 * fetched twice at once. Callers poll GetStatus until it reads Ready or Error, then call LoadBytes
 * or LoadString.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Calbezo {
  public class FileCache {
    /// <summary>
    /// SHA-1 digests are 20 bytes, which is how many bytes LoadBytes reads back as the stored hash.
    /// </summary>
    private const int HASH_LENGTH = 20;

    private const string HASH_SEED = "calbezo";

    private class RequestItem {
      public string Name;
      public string Url;

      public RequestItem(string url, string name) {
        this.Url = url;
        this.Name = name;
      }
    }

    public enum CacheStatus {
      Empty,
      Requesting,
      Ready,
      Error,
    }

    private string _RootDir;

    private SHA1 _Sha1;

    private Dictionary<string, CacheStatus> _StatusTable = new Dictionary<string, CacheStatus>();

    public string Error {
      get;
      private set;
    }

    public FileCache(string dir) {
      this._RootDir = dir;
      this._Sha1 = new SHA1CryptoServiceProvider();
    }

    /// <summary>
    /// Uses the last path segment of the URL as the cache name and returns it for later status
    /// checks and loads, so ".../img/a.png" gives "a.png".
    /// </summary>
    public string Request(string url) {
      string prefix = Path.GetFileName(url);
      this.Request(url, prefix);
      return prefix;
    }

    public void Request(string url, string name) {
      Thread thread = new Thread(WorkRequest);
      thread.Start(new RequestItem(url, name));
    }

    private void WorkRequest(object parameters) {
      RequestItem item = parameters as RequestItem;
      if (item == null) {
        return;
      }

      try {
        // Checking and marking Requesting under one lock stops two threads from downloading the
        // same name. An entry in Error is downloaded again.
        lock (this._StatusTable) {
          CacheStatus status = this.GetStatus(item.Name);
          if (status == CacheStatus.Ready || status == CacheStatus.Requesting) {
            return;
          }

          _StatusTable[item.Name] = CacheStatus.Requesting;
        }

        var request = (HttpWebRequest)WebRequest.Create(item.Url);
        // HttpWebRequest.Timeout is in milliseconds, so this is three seconds.
        request.Timeout = 3000;
        var response = request.GetResponse();
        var reader = new BinaryReader(response.GetResponseStream());
        var allBytes = new List<byte>();

        // ReadBytes returns an empty array only at the end of the stream, which ends this 4 KB
        // chunk loop.
        while (true) {
          var bytes = reader.ReadBytes(1024 * 4);
          if (bytes.Length == 0) {
            break;
          }
          allBytes.AddRange(bytes);
        }
        reader.Close();
        response.Close();

        this.Save(item.Name, allBytes.ToArray());

        this.SetStatus(item.Name, CacheStatus.Ready);
      }
      catch (System.Exception exp) {
        // Any failure, including one while saving, marks the name Error and stores the message in
        // Error, where later failures overwrite it.
        this.SetStatus(item.Name, CacheStatus.Error);
        this.Error = item.Name + " " + item.Url + " " + exp.Message;
      }
    }

    public void SetStatus(string name, CacheStatus status) {
      lock (this._StatusTable) {
        this._StatusTable[name] = status;
      }
    }

    public CacheStatus GetStatus(string name) {
      lock (this._StatusTable) {
        if (!this._StatusTable.ContainsKey(name)) {
          return CacheStatus.Empty;
        }

        return this._StatusTable[name];
      }
    }

    public void Save(string name, byte[] contentBytes) {
      BinaryWriter writer = null;
      try {
        byte[] lengthBytes = System.BitConverter.GetBytes(contentBytes.Length);
        writer = new BinaryWriter(File.Open(this.GetPath(name), FileMode.Create));
        // The order of these writes defines the layout LoadBytes expects: hash, then length, then
        // content.
        writer.Write(this.GenerateHash(contentBytes));
        writer.Write(lengthBytes);
        writer.Write(contentBytes);
        writer.Close();
      }
      finally {
        if (writer != null) {
          writer.Close();
        }

        writer = null;
      }
    }

    public void Save(string name, string content) {
      // Null or empty text writes nothing, leaving any earlier file in place.
      if (string.IsNullOrEmpty(content)) {
        return;
      }

      var contentBytes = Encoding.UTF8.GetBytes(content);
      this.Save(name, contentBytes);
    }

    public byte[] LoadBytes(string name) {
      BinaryReader reader = null;
      try {
        string path = this.GetPath(name);
        // Returns null both for a missing file and for content whose hash does not match, so
        // callers can treat either as a cache miss.
        if (!File.Exists(path)) {
          return null;
        }

        reader = new BinaryReader(File.Open(path, FileMode.Open));
        var hash = reader.ReadBytes(HASH_LENGTH);
        var length = reader.ReadInt32();
        var contentBytes = reader.ReadBytes(length);

        var validHash = this.GenerateHash(contentBytes);
        if (hash.SequenceEqual(validHash)) {
          return contentBytes;
        }

        return null;
      }
      finally {
        if (reader != null) {
          reader.Close();
        }

        reader = null;
      }
    }

    public string LoadString(string name) {
      byte[] contentBytes = this.LoadBytes(name);

      if (contentBytes == null) {
        return null;
      }

      return Encoding.UTF8.GetString(contentBytes);
    }

    private byte[] GenerateHash(byte[] bytes) {
      var target = new List<byte>();
      target.AddRange(Encoding.UTF8.GetBytes(HASH_SEED));
      target.AddRange(bytes);
      // All download threads share one SHA1 instance, so hashing on it is serialized.
      lock (this._Sha1) {
        return this._Sha1.ComputeHash(target.ToArray());
      }
    }

    private string GetPath(string name) {
      string path = Path.Combine(this._RootDir, name);
      string dir = Path.GetDirectoryName(path);
      // Creates missing parent folders, so names may contain subpaths such as "icons/a.png".
      if (!Directory.Exists(dir)) {
        Directory.CreateDirectory(dir);
      }

      return path;
    }
  }
}
