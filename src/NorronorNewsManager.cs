using System;
using UnityEngine;

// The publisher's news feed of the title page: the news items (id and page URL, newest last) and which ones were read
// (PlayerPrefs). ShowNews opens the newest item's page and marks every item read.
public class NorronorNewsManager : Manager<NorronorNewsManager>
{
	[Serializable]
	public class NewsItem
	{
		public string id;
		public string url;
	}

	public static NorronorNewsManager Instance { get { return Manager<NorronorNewsManager>.Get(); } }

	public NewsItem[] News = new NewsItem[0];

	public int TotalNews
	{
		get { return News.Length; }
	}

	public int UnreadNews
	{
		get
		{
			int iUnread = 0;
			for (int i = 0; i < News.Length; i++)
			{
				if (PlayerPrefs.GetInt("news_read_" + News[i].id, 0) == 0)
				{
					iUnread++;
				}
			}
			return iUnread;
		}
	}

	public void ShowNews()
	{
		if (News.Length == 0)
		{
			return;
		}
		for (int i = 0; i < News.Length; i++)
		{
			PlayerPrefs.SetInt("news_read_" + News[i].id, 1);
		}
		PlayerPrefs.Save();
		Application.OpenURL(News[News.Length - 1].url);
	}
}
