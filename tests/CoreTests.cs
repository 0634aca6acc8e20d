using System;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using WebSocketSharp;
using Xunit;

public class CoreTests
{
	[Fact]
	public void langFollowsTheSelectedLanguage()
	{
		Common.selectedLang = "en";
		Assert.Equal("Yes", Lang.getText("YES"));
		Assert.Equal("5 credits left", Lang.getText("CREDITS_REMAINING", 5));
		Assert.Equal("NO_SUCH_KEY", Lang.getText("NO_SUCH_KEY"));
		Common.selectedLang = "tr";
		Assert.Equal("Evet", Lang.getText("YES"));
		Common.selectedLang = "en";
	}

	[Fact]
	public void executeHierarchyTranslatesAgainAfterASwitch()
	{
		Common.selectedLang = "en";
		GameObject _root = new GameObject("root");
		GameObject _label = new GameObject("label");
		_label.transform.SetParent(_root.transform);
		Text _text = _label.AddComponent<Text>();
		_text.text = "SETTINGS";
		_label.SetActive(false);

		Lang.executeHierarchy(_root.transform);
		Assert.Equal("Settings", _text.text);
		Common.selectedLang = "tr";
		Lang.executeHierarchy(_root.transform);
		Assert.Equal("Ayarlar", _text.text);
		Common.selectedLang = "en";
	}

	[Fact]
	public void decoderReadsEventFramesOnly()
	{
		JSONObject _object = Decoder.json(frame("42[\"loginResponse\",{\"user\":{\"xp\":12}}]"));
		Assert.Equal("loginResponse", _object.GetField("command").str);
		Assert.Equal(12, _object.GetField("params").GetField("user").GetField("xp").i);

		JSONObject _string = Decoder.json(frame("42[\"amIStillAliveResponse\",\"no\"]"));
		Assert.Equal("no", _string.GetField("params").str);

		JSONObject _open = Decoder.json(frame("0{\"sid\":\"a\"}"));
		Assert.Null(_open.GetField("command"));
		Assert.Null(_open.GetField("params"));
	}

	[Fact]
	public void addSeperatorGroupsDigitsInThrees()
	{
		Assert.Equal("1.234.567", Common.addSeperator(1234567));
		Assert.Equal("123.456", Common.addSeperator(123456));
		Assert.Equal("-4.500", Common.addSeperator(-4500));
	}

	[Fact]
	public void theMainThreadRunsEveryActionTheSocketThreadQueues()
	{
		DoOnMainThread _runner = new GameObject("runner").AddComponent<DoOnMainThread>();
		int _ran = 0;
		Thread _socket = new Thread(() =>
		{
			for (int i = 0; i < 200000; i++)
			{
				DoOnMainThread.ExecuteOnMainThread.Enqueue(() => _ran++);
			}
		});
		_socket.Start();
		while (_socket.IsAlive)
		{
			_runner.Update();
		}
		_runner.Update();
		Assert.Equal(200000, _ran);
	}

	private static MessageEventArgs frame(string _data)
	{
		object _text = Enum.ToObject(typeof(WebSocket).Assembly.GetType("WebSocketSharp.Opcode"), 1);
		return (MessageEventArgs) Activator.CreateInstance(typeof(MessageEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { _text, Encoding.UTF8.GetBytes(_data) }, null);
	}
}
