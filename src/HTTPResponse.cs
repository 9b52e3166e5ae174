/*
 * Wraps an HTTP reply's raw bytes with its status code and error text. The bytes can be decoded as
 * UTF-8 text or written unchanged to a file under the StreamingAssets folder.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class HTTPResponse
{
	private int statusCode;

	/*************************
	 * 返回数据以byte[]方式存储
	 */
	private byte[] responseBytes;
	private string error;

	public HTTPResponse() { }

	public HTTPResponse(byte[] content)
	{
		responseBytes = content;
	}

	public string GetResponseText()
	{
		if (responseBytes == null)
		{
			return null;
		}

		// 默认使用utf-8解码
		return Encoding.UTF8.GetString(responseBytes);
	}

	public void SaveResponseToFile(string fileName)
	{
		if (responseBytes == null)
			return;

		// FileMode.Create overwrites any file of the same name in StreamingAssets.
		FileStream fs = new FileStream(Path.Combine(Application.dataPath + "/StreamingAssets", fileName), FileMode.Create);
		BinaryWriter w = new BinaryWriter(fs);
		w.Write(responseBytes);
		w.Flush();
		w.Close();
		fs.Close();
	}

	public int StatusCode
	{
		get { return statusCode; }
		set { statusCode = value; }
	}

	public string Error
	{
		get { return this.error; }
		set { this.error = value; }
	}
}
