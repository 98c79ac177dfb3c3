/*
 * Drives a load test against a game server. Start reads the settings file and creates one
 * JNetRobot per consecutive ID, and Update ticks the robots round-robin. The graph helpers read
 * JNetRobot's static counters to draw 17-sample line charts and up to seven bars of slow packets.
 * In injection mode, finished robots leave the list and are counted in numInjection, which the
 * first chart shows.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using JNetSys;
using UtilSys;

public class RobotMgr : MonoBehaviour {

	LineRenderer[] lineHeavy = new LineRenderer[7];
	UILabel[] gsHeavy = new UILabel[7];

	float timeToGraphUpdate = 0;
	float timeToHeavyUpdate = 0;

	/// <summary>
	/// A sliding window of 17 samples drawn as a LineRenderer polyline. valMin stays as given,
	/// while valMax only grows, so the vertical scale never shrinks.
	/// </summary>
	public struct Graph {
		public string start;
		public string end;
		public string format;
		public float valMin;
		public float valMax;
		public float[] valPart;
		public LineRenderer lines;
		public UILabel gs;

		public Graph(LineRenderer input, UILabel gui, float min, float max, string s, string f, string e) {
			valMin = min;
			// Keeps the range above zero so that 70 / (valMax - valMin) in _update_graph cannot
			// divide by zero.
			valMax = Mathf.Max(min + 0.01f, max);
			lines = input;
			format = f;
			gs = gui;
			start = s;
			end = e;
			valPart = new float[17];
			for (int i=0; i<17; ++i) {
				valPart[i] = 0;
			}
		}

		public void PushLast(float val) {
			valMax = Mathf.Max(val, valMax);
			for (int i=0; i<16; ++i) {
				valPart[i] = valPart[i + 1];
			}
			valPart[16] = val;
			gs.text = start + " " + val.ToString(format) + end;
		}
	}

	Graph[] graph = new Graph[4];
	int numInjection = 0;
	int idWorking = 0;

	void _init_graph() {
		int gap = 1;
		if (modeInjection) {
			gap = (int)(Screen.height * 0.015f);
			_make_graph(0, "NumRobot", numRobots, "Injected <i>", "###0", "<size=" + gap.ToString() + ">/" + numRobots.ToString() + "</size></i>");
		}
		else {
			_make_graph(0, "NumRobot", numRobots, "Connected <i>", "###0", "</i>");
		}
		_make_graph(1, "TimeRecv", 0.5f, "ACK <i>", "#0.##", "sec</i>");
		_make_graph(2, "Racing", numRobots, "Racing <i>", "###0", "</i>");
		_make_graph(3, "numFriend", 30f, "Friends <i>", "###0", "</i>");

		Transform trTmp;
		for (int i=0; i<7; ++i) {
			trTmp = this.transform.FindChild("HeavyACK" + i.ToString());
			lineHeavy[i] = trTmp.GetComponent<LineRenderer>();
			gsHeavy[i] = trTmp.GetComponent<UILabel>();
		}
		trTmp = this.transform.FindChild("Title");
		UILabel gs = trTmp.GetComponent<UILabel>();
		string strMsg = string.Empty;
		gap = (int)(Screen.height * 0.04f);
		int gapSub = (int)(Screen.height * 0.02f);
		if (modeInjection) {
			strMsg += "<size=" + gap.ToString() + ">I</size>NJECTION";
		}
		else {
			strMsg += "<size=" + gap.ToString() + ">S</size>TRESS";
		}
		// Shows the ID range, for example idStart 100 with 50 robots gives 100~149. It reads
		// numRobots and idStart, so it relies on Start having loaded them.
		strMsg += "<size=" + gap.ToString() + "> M</size>ODE\n<size=" + gapSub.ToString() + ">ID(" + idStart.ToString() + "~" + (idStart + numRobots - 1).ToString() + ")</size>";
		gs.text = strMsg;
	}
	void _update_graph() {
		if (Time.time < timeToGraphUpdate) {
			return;
		}
		// Samples once per second, so each chart covers the last 17 seconds.
		timeToGraphUpdate = Time.time + 1f;
		if (modeInjection) {
			graph[0].PushLast(numInjection);
		}
		else {
			graph[0].PushLast(JNetRobot.numLoginned);
		}
		// When no receives are counted, the ACK chart keeps its samples; this also avoids dividing
		// by zero.
		if (JNetRobot.numRecv > 0) {
			float timeRecv = JNetRobot.accRecvTime / JNetRobot.numRecv;
			JNetRobot.invalideRecvTime = true;
			graph[1].PushLast(timeRecv);
		}
		graph[2].PushLast(JNetRobot.numBattle);
		for (int i=0; i<graph.Length; ++i) {
			// Maps valMin..valMax onto 70 units above y = -100, with the 17 points spread from x =
			// -80 to 80. With valMax 1000, a value of 500 lands at y = -65.
			float ratio = 70.0f / (graph[i].valMax - graph[i].valMin);
			for (int j=0; j<17; ++j) {
				graph[i].lines.SetPosition(j, new Vector3(-80 + j * 10, -100 + (graph[i].valPart[j] - graph[i].valMin) * ratio, 50));
			}
		}
	}
	void _update_heavy() {
		if (Time.time < timeToHeavyUpdate) {
			return;
		}
		timeToHeavyUpdate = Time.time + 0.05f;
		// Bars are scaled to the first entry's time, at least 0.2 s: if the first is 0.4 s, a 0.1
		// s entry gets a bar 20 units long from x = -5.
		int heavyCnt = Mathf.Min(7, JNetRobot.heavy.Count);
		float totalTime = 0.2f;
		if (heavyCnt > 0) {
			totalTime = Mathf.Max(0.2f, JNetRobot.heavy[0].time);
		}
		for (int i=0; i<heavyCnt; ++i) {
			float pastTime = Mathf.Max(0.01f, JNetRobot.heavy[i].time);
			gsHeavy[i].text = JNetRobot.heavy[i].name + " " + pastTime.ToString("##.#0") + "s";
			float ratio = JNetRobot.heavy[i].time;
			lineHeavy[i].SetPosition(0, new Vector3(-5, 60 - i * 10f, 50));
			lineHeavy[i].SetPosition(1, new Vector3(-5 + ratio / totalTime * 80f, 60 - i * 10f, 50));
		}
		// Rebuilds the list with at most seven entries, each time cut by 0.002 s but never below
		// 0.001 s. At 20 passes a second, that is 0.04 s of decay per second.
		List<HeavyPacket> newHeavy = new List<HeavyPacket>();
		for (int i=0; i<heavyCnt; ++i) {
			float utilTime = Mathf.Max(0.001f, JNetRobot.heavy[i].time - 0.002f);
			HeavyPacket newPack = new HeavyPacket();
			newPack.name = JNetRobot.heavy[i].name;
			newPack.time = utilTime;
			newHeavy.Add(newPack);
		}
		JNetRobot.heavy = newHeavy;
	}

	void _make_graph(int idx, string obj, float max, string s, string f, string e) {
		Transform tr = transform.FindChild(obj);
		LineRenderer lines = tr.GetComponent<LineRenderer>();
		UILabel gs = tr.GetComponent<UILabel>();
		graph[idx] = new Graph(lines, gs, 0, max, s, f, e);
	}

	List<JNetRobot> robot = new List<JNetRobot>();

	int numRobots = 1000; // NumRobot
	int idStart;
	public static bool modeInjection = false; // Mode
	void OnGUI() {
		GUI.Label(new Rect(Screen.width / 2 - 32, Screen.height / 8 - 32, 640, 64), JNetRobot.numLoginned.ToString());
	}

	void Start () {
		Application.targetFrameRate = 30;
		FileStream fs = new FileStream("setting/setting.txt", FileMode.Open);
		byte[] setting = new byte[fs.Length];
		UTF8Encoding utf8 = new UTF8Encoding(true);
		fs.Seek(0, SeekOrigin.Begin);
		fs.Read(setting, 0, (int)fs.Length);
		string source4Load = utf8.GetString(setting);
		string strOut = null;
		// Any missing key returns before a robot is created.
		if (!UtilSys.JUtil.Load_Keyword(ref source4Load, out strOut, "Server<", ">")) {
			return;
		}
		string strServer = strOut;
		if (!UtilSys.JUtil.Load_Keyword(ref source4Load, out strOut, "Port<", ">")) {
			return;
		}
		int nPort = int.Parse(strOut);
		if (!UtilSys.JUtil.Load_Keyword(ref source4Load, out strOut, "Mode<", ">")) {
			return;
		}
		// The match ignores case, so Injection and INJECTION both select injection mode.
		modeInjection = strOut.ToLower() == "injection";
		if (!UtilSys.JUtil.Load_Keyword(ref source4Load, out strOut, "StartID<", ">")) {
			return;
		}
		idStart = int.Parse(strOut);
		if (!UtilSys.JUtil.Load_Keyword(ref source4Load, out strOut, "NumRobot<", ">")) {
			return;
		}
		numRobots = int.Parse(strOut);

		fs.Close();

		// The delay range grows with the robot count: 1000 robots give 40.
		float delayRange = 0.04f;
		JNetRobot.InitGlobal(strServer, nPort, delayRange * numRobots);

		for (int i=0; i<numRobots; ++i) {
			robot.Add(new JNetRobot(idStart + i));
		}
	}

	void Update () {
		// idWorking carries over between frames, so 3000 robots are each ticked every third frame,
		// about ten times a second at 30 fps. An empty list skips the loop.
		for (int i=0; i<Mathf.Min(1000, robot.Count); ++i) {
			robot[idWorking].Update();
			if (modeInjection && robot[idWorking].completeInjection) {
				robot.RemoveAt(idWorking);
				++numInjection;
			}
			++idWorking;
			if (idWorking > robot.Count - 1) {
				idWorking = 0;
			}
		}
	}

	/// <summary>
	/// Shuts down only the robots still in the list; removed injected ones are not included.
	/// </summary>
	void OnDestroy() {
		foreach (JNetRobot now in robot) {
			now.Shutdown();
		}
	}
}
