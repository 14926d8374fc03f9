/*
 * Serializable settings record holding an id, a frame delay, a count of frames to save, three
 * frame indices, three float parameters and a save flag. The parameterless constructor fills in
 * defaults, and the other constructor assigns each argument as given.
 */
using System;

using UnityEngine;

[Serializable]

public class CfgSaveVideo
{
	public string	id;

	public int	delayFrames;

	// params en screenshotcapturerer
	public int	numFramesToSave;	// por si quiero recorrer frames extras
	public int	accFrame1;
	public int	accFrame2;
	public int	accFrame3;

	// parm wa callback por frame
	public float	parm1;
	public float	parm2;
	public float	parm3;
	public bool		save;
	
	public CfgSaveVideo()
    {  
		id				= string.Empty;
		delayFrames		= 0;
		numFramesToSave	= 30;	// por si quiero recorrer frames extras
		// The three frame indices default to -1, while numFramesToSave defaults to 30 and save to
		// true.
		accFrame1		= -1;
		accFrame2		= -1;
		accFrame3		= -1;
        parm1           = 0;    
        parm2           = 0;    
        parm3           = 0;    
        save            = true; 
    }

    public CfgSaveVideo(string id, int delayFrames, int numFramesToSave, int accFrame1, int accFrame2, int accFrame3, float parm1, float parm2, float parm3, bool save)
    {
		this.id				= id;
		this.delayFrames	= delayFrames;
		this.numFramesToSave= numFramesToSave;
		this.accFrame1		= accFrame1;
		this.accFrame2		= accFrame2;
		this.accFrame3		= accFrame3;
        this.parm1      	= parm1;
        this.parm2      	= parm2;
        this.parm3      	= parm3;
        this.save       	= save;
    }
}
