// Replacement for the HotKey class of the ScreenCapturer2 application, which this repository
// does not hold: only what MainForm calls. It registers a global hotkey with user32's
// RegisterHotKey; where there is no user32 (Mono on Linux) it stands in for Windows with an
// application message filter that hands the key-down to the window as WM_HOTKEY.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GarraDor.Applications.ScreenCapturer2
{
	public class HotKey
	{
		public enum HotKeyModifiers
		{
			Alt = 1,
			Control = 2
		}
		public const int WM_HOTKEY = 0x0312;
		private const int WM_KEYDOWN = 0x0100,
					WM_SYSKEYDOWN = 0x0104;

		[DllImport("user32.dll")]
		private static extern bool RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, int vk);
		[DllImport("user32.dll")]
		private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		private static int lastId = 0;

		private Keys key;
		private HotKeyModifiers modifiers;
		private int id;
		private bool enabled = false;
		private KeyFilter filter;

		public HotKey(Keys key, HotKeyModifiers modifiers)
		{
			this.key = key;
			this.modifiers = modifiers;
			lastId++;
			this.id = lastId;
		}

		public IntPtr LParam
		{
			get{return (IntPtr)(((int)key << 16) | (int)modifiers);}
		}

		public bool Enabled
		{
			get{return enabled;}
		}

		public void Register(IntPtr hWnd)
		{
			try{
				if(!RegisterHotKey(hWnd, id, (int)modifiers, (int)key)){
					throw new Exception("RegisterHotKey failed: " + key.ToString());
				}
			}catch(TypeLoadException){
				// no user32 here: Mono throws DllNotFoundException or EntryPointNotFoundException
				filter = new KeyFilter(this, hWnd);
				Application.AddMessageFilter(filter);
			}
			enabled = true;
		}

		public void Unregister(IntPtr hWnd)
		{
			if(!enabled){return;}
			if(filter != null){
				Application.RemoveMessageFilter(filter);
				filter = null;
			}else{
				UnregisterHotKey(hWnd, id);
			}
			enabled = false;
		}

		private class KeyFilter : IMessageFilter
		{
			private HotKey hotKey;
			private IntPtr hWnd;

			public KeyFilter(HotKey hotKey, IntPtr hWnd)
			{
				this.hotKey = hotKey;
				this.hWnd = hWnd;
			}

			public bool PreFilterMessage(ref Message m)
			{
				if(m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN){return false;}
				Keys held = (hotKey.modifiers == HotKeyModifiers.Alt) ? Keys.Alt : Keys.Control;
				if(((Keys)((int)m.WParam & 0xFFFF)) != hotKey.key || (Control.ModifierKeys & held) != held){return false;}
				Message hotKeyMessage = Message.Create(hWnd, WM_HOTKEY, (IntPtr)hotKey.id, hotKey.LParam);
				MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
				wndProc.Invoke(Control.FromHandle(hWnd), new object[]{hotKeyMessage});
				return true;
			}
		}
	}
}
