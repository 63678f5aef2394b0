/*
 * Runs a TCP client for the game context's netState, turning server packets into card index arrays
 * for NetCardServer. When netState becomes 2, Execute connects to the configured server and starts
 * two threads: a timer thread that sends a card request every five seconds, and a background
 * receiver that parses each read. netState 1 or 9 tears down the threads and socket, while 7 only
 * sets 4. The receiver answers registration packets, and for card packets it translates the bytes,
 * adds them to NetCardServer and moves netState from 4 to 6. A read failure sets netState 1 from
 * the receiver thread, so the next Execute performs the teardown.
 */
using UnityEngine;
 
using System;
using System.Collections.Generic;

using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Text;


using Entitas;

public class NetOpenSystem : ReactiveSystem<GameEntity> {
    
    readonly GameContext _context;
	readonly Contexts _contexts;

    /// <summary>
    /// Execute writes these thread, socket and timer fields on the calling thread, and the worker
    /// threads read them; teardown nulls the socket and the timer so the senders stop.
    /// </summary>
    Thread r_thread;
	Socket c_socketSend;
	Thread s_thread_timer;
    SendTimerState  timer_send;
    /// <summary>
    /// Holds the timer so teardown can dispose it and set tmr to null, which ends the wait loop in
    /// thread_send.
    /// </summary>
    private class SendTimerState
      {
          public int counter = 0;
          public System.Threading.Timer tmr;
      }
	byte []device_id=new byte[6];

    public NetOpenSystem(Contexts contexts) : base(contexts.game) {
        _context = contexts.game;
		_contexts=contexts;

		device_id[0]=0;
		device_id[1]=0;
		device_id[2]=0;
		device_id[3]=0;
		device_id[4]=0;
		device_id[5]=0;


    }

    /// <summary>
    /// Collects entities whose NetState is set or replaced; Execute then reads the context-wide
    /// netState and ignores the collected list.
    /// </summary>
    protected override ICollector<GameEntity> GetTrigger(IContext<GameEntity> context) {
        return context.CreateCollector(GameMatcher.NetState);
    }

    /// <summary>
    /// Only 1, 2, 7 and 9 reach Execute, so the 0, 3, 4, 5, 6 and 10 this system writes do not
    /// re-trigger it, while the 1 written by Received does.
    /// </summary>
    protected override bool Filter(GameEntity entity) {
        return (
            (entity.netState.value == 2)||
			(entity.netState.value == 1)||
			(entity.netState.value == 7)||
			(entity.netState.value == 9)
			); 
    }

    protected override void Execute(List<GameEntity> entities) {
		// State 7 goes straight to 4 with no socket work at all.
		if(_context.netState.value==7){//开启网络
			_context.ReplaceNetState(4);
			return;
		}
		// Teardown order: stop the receiver, dispose the send timer (which ends thread_send's
		// loop), abort the timer thread, then close the socket; state 1 becomes 0 first, and state
		// 9 ends in 10.
		if((_context.netState.value==1)||(_context.netState.value==9))//关闭网络
		{
			if(_context.netState.value==1)//退出程序
			{
				_context.ReplaceNetState(0);
			}
			
			if (r_thread != null)
			{ 
			   r_thread.Abort();
			   r_thread.Join();// the receiver has ended before the socket is closed and the state set
           	} 
			if((timer_send != null)&&(timer_send.tmr != null))
            {
            timer_send.tmr.Dispose();
            timer_send.tmr = null;
            }
			if(s_thread_timer != null)
			{
				s_thread_timer.Abort();
			}
			
			if (c_socketSend != null)
			{
				// Poll with SelectRead is true when data is waiting or the peer has closed; in
				// that case the socket is only closed, otherwise both directions are shut down
				// before Close.
				if (c_socketSend.Poll(10, System.Net.Sockets.SelectMode.SelectRead))
				{
					c_socketSend.Close();
				}
				else
				{
					c_socketSend.Shutdown(System.Net.Sockets.SocketShutdown.Both);
					c_socketSend.Close();
				}
				c_socketSend = null;
			}
			
			if(_context.netState.value==9)
			{
				_context.ReplaceNetState(10);	
			}
			return;
		}

		// Any other filtered value, that is 2, connects; state 3 holds while Connect blocks the
		// calling thread, and 4 follows once it returns.
		_context.ReplaceNetState(3);//正在连接
		try{

		int port=ParamService.Instance.Get_Server_Port();
		string ip=ParamService.Instance.Get_Server_IP();
		c_socketSend = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		
		// IPAddress.Parse needs a literal address, so a host name throws here and ends in the
		// catch with state 5.
		IPEndPoint point = new IPEndPoint(IPAddress.Parse(ip), port);
		c_socketSend.Connect(point);
		Debug.Log("连接成功!");
		
		_context.ReplaceNetState(4);//已连接成功
		
		
		// Unlike the receiver this thread is not marked background; it only finishes once teardown
		// clears timer_send.tmr.
		s_thread_timer=new Thread(thread_send);		
		s_thread_timer.Start();
		
		r_thread=new Thread(Received);
		r_thread.IsBackground = true;
		// The receiver gets the socket as its argument, so it keeps reading this instance even if
		// the field is later replaced.
		r_thread.Start(c_socketSend);
	

		}
		catch{
			// Any failure in creating the socket, parsing the address, connecting or starting the
			// threads closes the socket and ends in state 5.
			Debug.Log("服务器启动失败...");
			if(c_socketSend!=null)
				c_socketSend.Close();
			c_socketSend=null;
            _context.ReplaceNetState(5);//连接失败
			
		}
		
    }
	
	/// <summary>
	/// Creates the timer and then spins with Sleep(0) until tmr is null; the timer callbacks run on
	/// thread-pool threads, the first after 1000 ms and then every 5000 ms.
	/// </summary>
	void thread_send()
    {               
        timer_send = new SendTimerState();
        System.Threading.Timer t = new System.Threading.Timer(new TimerCallback(CheckSend), timer_send, 1000, 5000);
        timer_send.tmr = t;
        while (timer_send.tmr != null)
        {
            Thread.Sleep(0);
        }
        Debug.Log("Timer example done.");
    }

    /// <summary>
    /// Each period sends one request packet through send_get_card.
    /// </summary>
    private void CheckSend(object state)
    {
        try{
        send_get_card();
        }
        catch{}// a send on a lost or closed connection: the receiver reports the loss
    }

    /// <summary>
    /// Each Receive result is parsed as one packet that starts at byte 0.
    /// </summary>
    void Received(object o) {
            try{

			Socket socketServer = o as Socket;

			while (true)
            {
				
				// A fresh, zeroed 3 MB buffer for each read means bytes past recv_len are zero,
				// which analysis_data relies on to find the end of its data.
				byte []buffer=new byte[1024*1024*3];
				try{
				int recv_len=socketServer.Receive(buffer);
				if(recv_len==0){
					Debug.Log("receive 000!!!");
					throw new SocketException();// the server closed the connection: a read failure
				}
				// A read of exactly 14 bytes beginning AA 13 00 is dropped before any logging.
				if((recv_len==14)&&(buffer[0]==0xaa)&&(buffer[1]==0x13)&&(buffer[2]==0x00)){
					continue;
				}
				
				Debug.Log("len="+recv_len);
				string t_str="";
				for(int i=0;i<recv_len;i++)
				    {
				        t_str += buffer[i].ToString("X2");
				    }
				Debug.Log("服务器打印：" + socketServer.RemoteEndPoint +":"+t_str);

				// Dispatch on the three header bytes: AA DD 00 with command byte 2 goes to
				// register_client, and BB CC 00 goes to analysis_data; AA DD 00 with any other
				// command skips to the next read.
				if((buffer[0]==0xaa)&&(buffer[1]==0xdd)&&(buffer[2]==0))
				{
					if(buffer[3]==2){
					
					register_client(buffer);
					}
					else{
						Debug.Log("收到错误数据包1!!!");
						continue;
					}
				}
				else if((buffer[0]==0xbb)&&(buffer[1]==0xcc)&&(buffer[2]==0)){
					
					analysis_data(buffer);
				}else {
					Debug.Log("收到错误数据包2!!!");
				}
				}
				catch(ThreadAbortException){}// the teardown's abort is no read failure
				catch
				{
					// Any other failure, including the zero-length read, sets state 1 from this
					// thread; Execute then runs the teardown on the next system update.
					_context.ReplaceNetState(1);
					Debug.Log("连接异常断开！！");
					break;
				}
				
            }}
            catch
            {
            }
        
    }
   
	/// <summary>
	/// Sends the UTF-8 bytes of str with one 0x00 byte in front, e.g. "AB" goes out as 00 41 42.
	/// </summary>
	void Send(string str)
    {
        byte[] buffer = Encoding.UTF8.GetBytes(str);
        int len=buffer.Length;
		byte[] t_buffer=new byte[len+1];
		t_buffer[0]=0x00;
		for(int i=0;i<len;i++)
			t_buffer[i+1]=buffer[i];
			
        c_socketSend.Send(t_buffer);
    }
	/// <summary>
	/// Same framing as Send, but with 0x01 in front of the raw bytes, and the whole frame is logged
	/// as hex first.
	/// </summary>
	void Send1(byte[] buffer)
    {
        int len=buffer.Length;
		byte[] t_buffer=new byte[len+1];
		t_buffer[0]=0x01;
		for(int i=0;i<len;i++)
			t_buffer[i+1]=buffer[i];
		String t_str;
		t_str="";
        for (int i=0;i<t_buffer.Length;i++)
                {
                    t_str += t_buffer[i].ToString("X2");
                }
		Debug.Log("server send1：" + t_str);
		c_socketSend.Send(t_buffer); 
    }

	/// <summary>
	/// Builds a 15-byte request: BB CC 00 06, the 8 ASCII bytes of the product ID, then F5 88 07;
	/// it sends nothing when there is no socket or the ID is not 8 characters.
	/// </summary>
	void send_get_card()//发送取牌数据包
    {
		byte []t_user;
		if(c_socketSend==null)
			return;
		t_user=get_user();
		if(t_user==null)
			return;
		byte []t_buffer_t;
		t_buffer_t=new byte[200];

		int pos=0;
		t_buffer_t[pos]=0xbb;
		pos++;
		t_buffer_t[pos]=0xcc;
		pos++;
		t_buffer_t[pos]=0;
		pos++;
		t_buffer_t[pos]=6;//命令数据包
		pos++;
		for(int i=0;i<8;i++){
			t_buffer_t[pos]=t_user[i];
			pos++;
		}
		
		t_buffer_t[pos]=0xf5;//包结束符
		pos++;
		t_buffer_t[pos]=0x88;
		pos++;
		t_buffer_t[pos]=0x07;
		pos++;
		
		// The 200-byte scratch array is trimmed to the pos bytes actually written, which is 15
		// here.
		byte []t_buffer=new byte[pos];
		for (int i=0;i<pos;i++)
			t_buffer[i]=t_buffer_t[i];
		
		
        c_socketSend.Send(t_buffer);
    }
   
	/// <summary>
	/// Every failed check returns silently. Layout: byte 3 is command 7, bytes 4 to 11 are the
	/// product ID, then comes either the trailer F5 88 07 (no data yet) or AA 13 00 FF followed by
	/// the card bytes.
	/// </summary>
	void analysis_data(byte []buffer)//解析取牌数据包
	{
		int pos_r=0;
		byte []t_user=new byte[200];
		
		if(buffer[3]!=7)
			return;
		pos_r=4;
		for(int i=0;i<8;i++)
			t_user[i]=buffer[pos_r++];
		
		// The 8 ID bytes must decode to exactly the configured product ID string.
		string t_str=System.Text.Encoding.UTF8.GetString(t_user,0,8);//utf8很关键!!!!!!!
		Debug.Log("back user:"+t_str);

		if(t_str!=ParamService.Instance.Get_Product_ID()){//产品ID不正确
			return;
		}
		
		if((buffer[pos_r]==0xf5)&&(buffer[pos_r+1]==0x88)&&(buffer[pos_r+2]==0x07))//没有数据,继续等待
			return;
		
		if((buffer[pos_r]!=0xaa)||(buffer[pos_r+1]!=0x13)||(buffer[pos_r+2]!=0x00)||(buffer[pos_r+3]!=0xff))//命令头不正确
			return;
		// pos_r is now 16, the first card byte.
		pos_r+=4;
		
		// A run of 0A 0B 0C 0D 0E 0F at the start of the data is dropped like an empty packet.
		if((buffer[pos_r]==0x0a)&&(buffer[pos_r+1]==0x0b)&&(buffer[pos_r+2]==0x0c)
			&&(buffer[pos_r+3]==0x0d)&&(buffer[pos_r+4]==0x0e)&&(buffer[pos_r+5]==0x0f)){//解析关闭数据帧
			return;
		}

		int len;
		len=buffer.Length;
		int t_cnt=0;
		byte[] t_buffer=new byte[200];
		// Copies until the first zero byte or the end of the receive buffer, and more than 200
		// nonzero bytes drop the packet; the count must then equal Get_Card_cnt, so with 54
		// configured there must be exactly 54 nonzero bytes before the zero.
		for (int i = pos_r; i < len; i++)
		{
			
			if (buffer[i] == 0)
				break;
			if (t_cnt >= t_buffer.Length)
				return;
			t_buffer[t_cnt++] = buffer[i];
		}
		
		if(t_cnt!=ParamService.Instance.Get_Card_cnt()){
			return;
		}
		
		_analysis_data(t_buffer);

	}
	/// <summary>
	/// Turns the flat card bytes into translated indices grouped by seat; t_pos holds each seat's
	/// start offset as a running sum of the East, South, West and North counts, e.g. counts 13, 14,
	/// 13, 14 give offsets 0, 13, 27, 40.
	/// </summary>
	void _analysis_data(byte []buffer)//解析牌数据包
	{
		int []t_real=new int[4];
        t_real[0]=ParamService.Instance.Get_East_Cnt();
		t_real[1]=ParamService.Instance.Get_South_Cnt();
		t_real[2]=ParamService.Instance.Get_West_Cnt();
		t_real[3]=ParamService.Instance.Get_North_Cnt();
		
		int []t_pos=new int[4];
		int i;
		int[] t_n_buffer;
		
		int cnt=0;
		int t_total;
		string t_str;

		for(int jj=0;jj<4;jj++){
		    t_pos[jj]=cnt;
			cnt+=t_real[jj];
		}
	
		// With Xi_Dir 1, rows 1 and 3 swap both offset and count, so output order becomes East,
		// North, West, South; in the example, row 1 reads 14 bytes from 40 and row 3 reads 14
		// bytes from 13.
		if (ParamService.Instance.Get_Xi_Dir() == 1)//西牌一字排
		{

		    int pos = t_pos[1];
		    t_pos[1] = t_pos[3];
		    t_pos[3] = pos;

		    t_real[0] = ParamService.Instance.Get_East_Cnt();
            t_real[1] = ParamService.Instance.Get_North_Cnt();
            t_real[2] = ParamService.Instance.Get_West_Cnt();
            t_real[3] = ParamService.Instance.Get_South_Cnt();
		}

		t_total=ParamService.Instance.Get_Card_cnt();

		
		t_n_buffer=new int[t_total];
		
		
		cnt=0;
		for(int row=0;row<4;row++)
		{
			for(i=0;i<t_real[row];i++)
			{
					t_n_buffer[cnt] = translate_card_3m(buffer[t_pos[row]+i]);
				
				 cnt++;
			}
		} 

		t_str="";
		for(i=0;i<cnt;i++){
			t_str += i+":"+t_n_buffer[i]+" ";
		}
		Debug.Log("card="+t_str);
		
		
		// cnt is the sum of the four seat counts; if it differs from Get_Card_cnt, the result is
		// dropped.
		if(cnt!=t_total)
		{
			Debug.Log("Net card total error!!!!");
			return;
		}

		
		// This runs on the receiver thread; the state moves from 4 to 6 only on the first accepted
		// set, and later sets leave the state unchanged.
		NetCardServer.Instance.add_data(t_n_buffer, cnt);
		if(_context.netState.value==4){
			_context.ReplaceNetState(6);
		}
		
		

	}

	/// <summary>
	/// Parses an AA 13 00 frame with a trailing XOR check byte, a product ID ended by 0xFF, four
	/// per-seat counts and then fixed 40-byte seat blocks, and hands the translated cards to
	/// NetCardServer.
	/// </summary>
	void AnalysisNetData(byte []buffer)
	{
		 if((buffer[0]!=0xaa)||(buffer[1]!=0x13)||(buffer[2]!=0x00)){//包头错误
		 		Debug.Log("Net head error!!!!");
             return;
		 	}    

		// The check byte is the XOR of every byte except the last, e.g. a frame AA 13 00 needs
		// AA^13^00 = B9 as its last byte.
		byte t_check=buffer[0];
		int len=buffer.Length;

		for(int i=0;i<len-2;i++)
		{
		    t_check = (byte)(t_check^buffer[i+1]);

		}
        Debug.Log("Net Check="+t_check);
	
		if (buffer[buffer.Length - 1] != t_check) { //校验错误
            Debug.Log("Net Check error!!!!");
            return;
        }
		
		byte []t_id_buf=new byte[20];

		int cnt=0;
		int pos=3;
        bool is_str_end = false;
		byte t_id;

		
		// Reads at most 10 ID bytes from offset 3 and stops at 0xFF, leaving pos just past it,
		// e.g. an 8-byte ID leaves pos at 12; without a 0xFF in those 10 bytes, pos ends at 13 and
		// the frame is rejected below.
		for(int i=0;i<10;i++){
			t_id=buffer[pos];
			pos++;
			if(t_id == 0xFF)
			{
			is_str_end = true;
			  break;
			}
			t_id_buf[cnt++] = t_id;
		}
		
		Debug.Log("id len="+cnt+",pos:"+pos);
		
		int eee_flag=CardPosService.Instance.get_eee_flag();
		Debug.Log("eee_flag="+eee_flag);
        // With eee_flag 0, a mismatched ID is shown in a message box; with any other value,
        // neither the ID nor the per-seat counts are checked.
        if (eee_flag == 0) 
		{
		 String t_id_str = System.Text.Encoding.UTF8.GetString(t_id_buf,0,cnt);
		String t_id_str_set=ParamService.Instance.Get_Product_ID();

		Debug.Log("data_id="+t_id_str+",set_id:"+t_id_str_set);
            if (t_id_str != t_id_str_set) {
				String t_err_str;
				t_err_str= "产品ID不正确!!!" + Environment.NewLine
                        + "set(" + t_id_str_set + ")" + Environment.NewLine+"rev(" + t_id_str + ")" + Environment.NewLine
                        + Environment.NewLine ;
			
				MouseService.Instance.msgbox(t_err_str);
			    return;
            }

        }

		// The terminator test comes after the ID test, so a frame missing 0xFF can still raise the
		// ID message first.
		if(!is_str_end){
			Debug.Log("Net 11 byte 0xff error!!!!");
			return;
		}
		
		int ea=ParamService.Instance.Get_East_Cnt();
		int so=ParamService.Instance.Get_South_Cnt();
		int we=ParamService.Instance.Get_West_Cnt();
		int no=ParamService.Instance.Get_North_Cnt();

		// Four per-seat counts (East, South, West, North) follow the ID terminator.
		int [] t_flag = new int[4];
		t_flag[0] = buffer[pos];
		pos++;
		t_flag[1] = buffer[pos];
		pos++;
		t_flag[2] = buffer[pos];
		pos++;
		t_flag[3] = buffer[pos];
		pos++;

		if(  (eee_flag == 0)
			&&((t_flag[0]!=ea) || (t_flag[1]!=so) || (t_flag[2]!=we) || (t_flag[3]!=no)) )
		{
			Debug.Log("Net card num error!!!!");
			return;
		}
		
		Debug.Log("111 pos:"+pos);
		int []t_pos=new int[4];
		int []t_real_order=new int[4];

		// Seat blocks sit at a fixed stride of 40 bytes from pos regardless of the counts, e.g.
		// pos 16 gives 16, 56, 96, 136, and only the first count bytes of each block are read.
		for(int i=0;i<4;i++)
			t_pos[i]=pos+40*i;
		
		// A nonzero Xi_Dir swaps blocks 1 and 3 and reads them with the North and South counts,
		// giving East, North, West, South order, the same swap _analysis_data makes.
		if (ParamService.Instance.Get_Xi_Dir() == 0){
			t_real_order[0]=ea;
			t_real_order[1]=so;
			t_real_order[2]=we;
			t_real_order[3]=no;
			}else{//西牌一字排
			int temp;
			temp=t_pos[1];
			t_pos[1]=t_pos[3];
			t_pos[3]=temp;
			
			t_real_order[0]=ea;
			t_real_order[1]=no;
			t_real_order[2]=we;
			t_real_order[3]=so;
			}

		int t_total =  ParamService.Instance.Get_Card_cnt(); //开发环境统计牌数量
		int []t_n_buffer=new int[t_total];

		
		cnt=0;
		int p_cnt;
		byte t_dat;
		for(int row=0;row<4;row++)
		{
			p_cnt=t_real_order[row];
			
			for(int i=0;i<p_cnt;i++)
			{
				t_dat=buffer[t_pos[row]+i];
				t_n_buffer[cnt] = translate_card(t_dat);
				 cnt++;
			}
		} 

		String t_str;
		t_str="";
		for(int i=0;i<cnt;i++){
			t_str += i+":"+t_n_buffer[i]+" ";
		}
		Debug.Log("card="+t_str);
		
		
		if(cnt!=t_total)
		{
			Debug.Log("Net card total error!!!!");
			return;
		}

		
		NetCardServer.Instance.add_data(t_n_buffer, cnt);
		if(_context.netState.value==4){
			_context.ReplaceNetState(6);
		}
		
	}
	
	
	/// <summary>
	/// Maps wire codes to indices 0 to 43 through the switch, e.g. 19 gives 0, 10 gives 9, 1 gives
	/// 18 and 47 gives 43; any unlisted code also returns 0, the same as 19.
	/// </summary>
	int translate_card_3m(byte code)
	{
		int ret = 0;
		switch (code)
        {
            case 19:
                ret = 0;
                break;

            case 20:
                ret = 1;
                break;

            case 21:
                ret = 2;
                break;

            case 22:
                ret = 3;
                break;

            case 23:
                ret = 4;
                break;

            case 24:
                ret = 5;
                break;

            case 25:
                ret = 6;
                break;

            case 26:
                ret = 7;
                break;
            case 27:
                ret = 8;
                break;

            case 10:
                ret = 9;
                break;

            case 11:
                ret = 10;
                break;

            case 12:
                ret = 11;
                break;

            case 13:
                ret = 12;
                break;

            case 14:
                ret = 13;
                break;

            case 15:
                ret = 14;
                break;

            case 16:
                ret = 15;
                break;

            case 17:
                ret = 16;
                break;

            case 18:
                ret = 17;
                break;

            case 1:
                ret = 18;
                break;

            case 2:
                ret = 19;
                break;

            case 3:
                ret = 20;
                break;

            case 4:
                ret = 21;
                break;

            case 5:
                ret = 22;
                break;

            case 6:
                ret = 23;
                break;

            case 7:
                ret = 24;
                break;

            case 8:
                ret = 25;
                break;

            case 9:
                ret = 26;
                break;


            case 28:
                ret = 27;
                break;

            case 29:
                ret = 28;
                break;

            case 30:
                ret = 29;
                break;

            case 31:
                ret = 30;
                break;

            case 32:
                ret = 31;
                break;

            case 33:
                ret = 32;
                break;

            case 34:
                ret = 33;
                break;

            case 35:
                ret = 34;
                break;

            case 36:
                ret = 35;
                break;

            case 37:
                ret = 36;
                break;

            case 38:
                ret = 37;
                break;

            case 39:
                ret = 38;
                break;

            case 40:
                ret = 39;
                break;

            case 41:
                ret = 40;
                break;


            case 42:
                ret = 41;
                break;

            case 43:
                ret = 42;
                break;

            case 47:
                ret = 43;
                break;

        }
        return ret;
		
	}
	
	/// <summary>
	/// Same scheme with a different code table: 0x0b gives 0, 0x01 gives 9, 0x00 gives 33 and 0x24
	/// gives 43; unlisted codes return 0, the same as 0x0b.
	/// </summary>
	int translate_card(byte code)
	{
		int ret = 0;
        switch (code)
        {
            case 0x0b:
                ret = 0;
                break;

            case 0x0c:
                ret = 1;
                break;

            case 0x0d:
                ret = 2;
                break;

            case 0x0e:
                ret = 3;
                break;

            case 0x0f:
                ret = 4;
                break;

            case 0x10:
                ret = 5;
                break;

            case 0x11:
                ret = 6;
                break;

            case 0x12:
                ret = 7;
                break;
            case 0x13:
                ret = 8;
                break;

            case 0x01:
                ret = 9;
                break;

            case 0x02:
                ret = 10;
                break;

            case 0x03:
                ret = 11;
                break;

            case 0x04:
                ret = 12;
                break;

            case 0x05:
                ret = 13;
                break;

            case 0x06:
                ret = 14;
                break;

            case 0x07:
                ret = 15;
                break;

            case 0x08:
                ret = 16;
                break;

            case 0x09:
                ret = 17;
                break;

            case 0x15:
                ret = 18;
                break;

            case 0x16:
                ret = 19;
                break;

            case 0x17:
                ret = 20;
                break;

            case 0x18:
                ret = 21;
                break;

            case 0x19:
                ret = 22;
                break;

            case 0x1a:
                ret = 23;
                break;

            case 0x1b:
                ret = 24;
                break;

            case 0x1c:
                ret = 25;
                break;

            case 0x1d:
                ret = 26;
                break;


            case 0x1e:
                ret = 27;
                break;

            case 0x20:
                ret = 28;
                break;

            case 0x1f:
                ret = 29;
                break;

            case 0x21:
                ret = 30;
                break;

            case 0x0a:
                ret = 31;
                break;

            case 0x14:
                ret = 32;
                break;

            case 0x00:
                ret = 33;
                break;



            case 0x32:
                ret = 34;
                break;


            case 0x33:
                ret = 35;
                break;


            case 0x34:
                ret = 36;
                break;


            case 0x35:
                ret = 37;
                break;


            case 0x36:
                ret = 38;
                break;


            case 0x37:
                ret = 39;
                break;


            case 0x38:
                ret = 40;
                break;


            case 0x39:
                ret = 41;
                break;

            case 0x23:
                ret = 42;
                break;


            case 0x24:
                ret = 43;
                break;

        }
        return ret;
	}

	/// <summary>
	/// Needs the trailer F5 88 07 at bytes 12 to 14 after the sender's 8-byte ID. The answer is BB
	/// CC 00, command 3, the own product ID, then the same trailer. No answer is sent when the own
	/// product ID is not 8 characters.
	/// </summary>
	void register_client(byte []t_buffer)
	{
		byte []t_user=new byte[8];
		int pos;
		int i;
		if(c_socketSend==null)
			return;
		
		pos=4;
		for(i=0;i<8;i++){
			t_user[i]=t_buffer[pos++];
		}
		if((t_buffer[pos]!=0xf5)||(t_buffer[pos+1]!=0x88)||(t_buffer[pos+2]!=0x07)){//end错误
			Debug.Log("客户端注册错误!!!");
			return;
		}
		byte []t_buffer_t;
		byte []t_send_buffer;
		t_buffer_t=new byte[200];

		
		pos=0;
		t_buffer_t[pos]=0xbb;
		pos++;
		t_buffer_t[pos]=0xcc;
		pos++;
		t_buffer_t[pos]=0;
		pos++;
		t_buffer_t[pos]=3;//发送搜索数据包
		pos++;
		byte []t_own_user=get_user();
		if(t_own_user==null)
			return;
		for(i=0;i<8;i++){
			t_buffer_t[pos]=t_own_user[i];
			pos++;

		}
		t_buffer_t[pos]=0xf5;//包结束符
		pos++;
		t_buffer_t[pos]=0x88;
		pos++;
		t_buffer_t[pos]=0x07;
		pos++;
		
		// The reply is 15 bytes, laid out like send_get_card apart from command byte 3.
		t_send_buffer=new byte[pos];
		for (i=0;i<pos;i++){
			t_send_buffer[i]=t_buffer_t[i];
		    }
		

		
		String t_str_buffer="";
        for(i=0;i<pos;i++)
		{
			t_str_buffer += t_send_buffer[i].ToString("X2");
		}

		Debug.Log("send_search:"+t_str_buffer);
        c_socketSend.Send(t_send_buffer);
	}

	/// <summary>
	/// Returns the product ID as 8 ASCII bytes, or null when it is not exactly 8 characters, which
	/// both senders treat as nothing to send; Encoding.ASCII turns non-ASCII characters into '?',
	/// so the array is always 8 long.
	/// </summary>
	byte [] get_user()
	{
		String s_device = ParamService.Instance.Get_Product_ID();
		if(s_device.Length!=8)//设备号长度不对，返回无效数据
			return null;
		
		return Encoding.ASCII.GetBytes(s_device);
	}
	
}
