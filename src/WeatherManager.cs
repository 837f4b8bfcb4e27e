/*
 * Drives a scene-wide day/night look by pushing global shader values: _Factor, from 0 at noon to 1
 * at night, plus two fog colors and a blend factor between them. Init must run once the scene is
 * known: it places the current server time in a repeating cycle, loads the scene's fog colors and
 * shader parameters, then picks a fixed day, fixed night or timed state from mission progress.
 * Each FixedUpdate either plays the scripted MOV timeline, which is started and stopped by events
 * the constructor registers, or, while syncing, recomputes the cycle position and pushes the
 * factor through LightmapChange. Every path ends in FogColorChange, which splits the 0..1 factor
 * into noon-to-morning and morning-to-night halves. The ShutWeatherMgr preference forces weather
 * off and stops timed updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Shark;
using UnityEngine;

public class WeatherManager
{
    /// <summary>
    /// Fog colors read from the scene table in Init; FogColorChange blends noon to morning for
    /// factors up to 0.5 and morning to night above that.
    /// </summary>
    public Color m_FogColor_Noon;
    public Color m_FogColor_Morning;
    public Color m_FogColor_Night;
    
    /// <summary>
    /// Phase lengths in seconds, compared with elapsed seconds: one full cycle is change + day +
    /// change + night = 40 + 360 + 40 + 120 = 560.
    /// </summary>
    private double m_DayTime = 360;
    private double m_NightTime = 120;
    private double m_ChangeTime = 40;
    private double m_DayToNightTime = 5;
    /// <summary>
    /// Thresholds compared with the ID of the first main mission: below the first means day, below
    /// the second means night, and from the second on the timed cycle runs.
    /// </summary>
    private int m_DayMissionId = 66;
    private int m_NightMissionId = 78;
    private int m_NightMissionChangeTime = 5;

    private DateTime m_StartTime;
    /// <summary>
    /// Seconds into the current cycle, always reduced modulo m_AllDayTime before use.
    /// </summary>
    private double m_Time = 0;
    private DateTime m_CycleBaseTime = new DateTime();
    private double m_TickTime = 0;
    
    private double m_AllDayTime;

    private float m_LightmapFactor = 0.0f;
    /// <summary>
    /// -1 lies outside the 0..1 factor range, so setting it forces LightmapChange to push values on
    /// its next call.
    /// </summary>
    private float m_CurLightmapFactor = -1.0f;
    private float m_FogFactor = 0.0f;
    private int m_CurFogIndex = -1;
    /// <summary>
    /// Set only by SetWeatherSystemState; while false, FixedUpdate does not run the timed cycle.
    /// </summary>
    private bool m_bSync = false;
    private int m_fogIndex = 0;
    private FB_SceneClass m_CurSceneData = null;

    #region MOV
    
    private bool m_bIsMov = false;
    
    /// <summary>
    /// MOV timeline in seconds from MovStart: hold the start factor until the maintain-start time,
    /// blend to the final factor by the change time, hold it until the maintain-final time, then
    /// finish.
    /// </summary>
    private float m_MovStartFactorValue = 1;
    private float m_MovMaintainStartTime = 5;
    private float m_MovChangeTime = 13;
    private float m_MovFinalFactorValue = 0;
    private float m_MovMaintainFinalTime = 16;
    private float m_MovCurTime = 0.0f;
    private float m_MovCurFactorValue = 0.0f;

    #endregion

    #region Init

    public void Init()
    {
        m_bSync = false;
        // Server time scaled by 10000 into DateTime ticks; the span from the fixed base date, in
        // seconds and taken modulo the cycle length, gives the position in the cycle.
        m_StartTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        m_CycleBaseTime = DateTime.Parse("2018/11/24  9:41:40");

        m_AllDayTime = m_DayTime + m_NightTime + m_ChangeTime * 2;

        TimeSpan span = (m_StartTime - m_CycleBaseTime);
        m_Time = span.TotalSeconds;

        // Example: 1200 seconds after the base gives 1200 % 560 = 80, which falls inside the day
        // phase.
        m_Time = m_Time % m_AllDayTime;
        
        // With no scene row, fog colors and shader params are left as they were, and
        // SetWeatherSystemState returns early.
        m_CurSceneData = FB_SceneClassProvider.Instance.GetDataById(GameManager.gameManager.PlayerDataPool.CurSceneClassId);
        if (null != m_CurSceneData)
        {
            m_FogColor_Noon = FittingTool.ConvetIntToColor(m_CurSceneData.FogColorNoon);
            m_FogColor_Morning = FittingTool.ConvetIntToColor(m_CurSceneData.FogColorMoringOrDusk);
            m_FogColor_Night = FittingTool.ConvetIntToColor(m_CurSceneData.FogColorNight);
            SetSceneParam(m_CurSceneData);
        }

        // Chooses the state as if entering the scene; ShutWeatherMgr then overrides it with the
        // weather-off values when the preference is set.
        SetWeatherSystemState(true);
        ShutWeatherMgr();
    }

    #endregion

    #region Event

    /// <summary>
    /// Each handler is registered with the event manager and its event added to the resident list,
    /// so scripted MOV playback and state changes can arrive from elsewhere.
    /// </summary>
    public WeatherManager()
    {
        CEventManager.Instance.RegisterEvent(EEventType.Event_SelectShutWeatherMgr, ShutWeatherMgr);
        CEventManager.Instance.RegisterEvent<bool>(EEventType.Event_SetWeatherSystemState, SetWeatherSystemState);
        CEventManager.Instance.RegisterEvent(EEventType.Event_SpecialBeginWeatherToMOV, MovStart);
        CEventManager.Instance.RegisterEvent(EEventType.Event_SpecialFinalWeatherToMOV, MovFinal);
        
        CEventManager.Instance.AddResidentEventList(EEventType.Event_SelectShutWeatherMgr);
        CEventManager.Instance.AddResidentEventList(EEventType.Event_SetWeatherSystemState);
        CEventManager.Instance.AddResidentEventList(EEventType.Event_SpecialBeginWeatherToMOV);
        CEventManager.Instance.AddResidentEventList(EEventType.Event_SpecialFinalWeatherToMOV);
    }

    /// <summary>
    /// Chooses the weather from the first main mission: with no missions the ID is -1, which counts
    /// as day.
    /// </summary>
    private void SetWeatherSystemState(bool bEnterScene)
    {
        if (null == m_CurSceneData)
        {
            return;
        }
        List<MissionUnit> missiondata = GameManager.gameManager.MissionManager.GetMissionsByType(EMission_Type.EMT_Mission);
        int nCurMissionId = -1;
        if (0 < missiondata.Count)
        {
            nCurMissionId = missiondata[0].MissionId;
        }
        // Example: mission 70 is at least 66 but below 78, so the night branch runs.
        if (nCurMissionId < m_DayMissionId)
        {
            SetWeatherValue(0, m_CurSceneData);
        }
        else if (nCurMissionId < m_NightMissionId)
        {
            if (bEnterScene)
            {
                // Entering the scene jumps straight to night, while progress made inside the scene
                // fades over m_DayToNightTime seconds.
                SetWeatherValue(1, m_CurSceneData);
            }
            else
            {
                SetNightState(m_CurSceneData);
            }
        }
        else
        {
            // From the night threshold on, the timed cycle takes over, and clearing the cached
            // factor makes its first value be pushed even if it matches the last one.
            m_bSync = true;
            m_CurLightmapFactor = -1;
        }
        // The pooled list goes back to the pool here, so it must not be read after this call.
        MyListPool<MissionUnit>.Recycle(missiondata);
    }
    
    #endregion

    #region Update

    /// <summary>
    /// A running MOV timeline takes precedence and ignores the ShutWeatherMgr preference; otherwise
    /// the preference stops all updates.
    /// </summary>
    public void FixedUpdate()
    {
        if (m_bIsMov)
        {
            Moving();
        }
        else
        {
            if (PlayerPreferenceData.ShutWeatherMgr)
            {
                return;
            }
            
            if(m_bSync)
            {
                // Server time scaled by 10000 into ticks, minus a fixed tick offset, then ticks
                // times 1e-7 gives seconds; the modulo wraps it into one cycle.
                m_Time = (ServerTimeHelper.CurServerTime * 10000 - 636786493000000000) * 0.0000001;
                
                m_Time = m_Time % m_AllDayTime;

                LightmapChange(m_Time, m_CurSceneData);
            }
        }
    }

    #endregion

    #region Weather
    /// <summary>
    /// 白天黑夜切换效果实现
    /// </summary>
    private void LightmapChange(double t, FB_SceneClass nSceneData)
    {
        // Returns without touching the shader when the scene has no shader param row; a negative
        // t, which means a time before the offset, also changes nothing.
        if (null == nSceneData || nSceneData.ShaderParamID < 0)
        {
            return;
        }
        
        FB_SceneShaderParam data = FB_SceneShaderParamProvider.Instance.GetDataById(nSceneData.ShaderParamID);
        if (null == data)
        {
            return;
        }
        
        if (data.IsWeather)
        {
            // Cycle phases with 40/360/40/120 seconds: t in 0..40 fades night to day (t=20 gives
            // 0.5), 40..400 is day (0), 400..440 fades to night (t=420 gives 0.5), 440..560 is
            // night (1).
            if (t < 0)
            {
                return;
            }
            else if (t <= m_ChangeTime)
            {
                this.m_LightmapFactor = (float)(1 - t / m_ChangeTime);
            }
            else if (m_ChangeTime < t && t <= m_ChangeTime + m_DayTime)
            {
                this.m_LightmapFactor = 0.0f;
            }
            else if (m_ChangeTime + m_DayTime < t && t <= m_ChangeTime + m_DayTime + m_ChangeTime)
            {
                this.m_LightmapFactor = (float)((t - m_ChangeTime - m_DayTime) / m_ChangeTime);
            }
            else if (m_ChangeTime + m_DayTime + m_ChangeTime < t && t <= m_AllDayTime)
            {
                this.m_LightmapFactor = 1.0f;
            }
        }
        else
        {
            m_LightmapFactor = 0.0f;
        }
        
        // Shader globals and fog are pushed only when the factor differs from the last value
        // pushed, so steady day or night costs nothing per tick.
        if(m_CurLightmapFactor != m_LightmapFactor)
        {
            Shader.SetGlobalFloat("_Factor", m_LightmapFactor);
            
            FogColorChange(m_LightmapFactor, nSceneData);
        }

        m_CurLightmapFactor = m_LightmapFactor;
    }

    /// <summary>
    /// Maps one 0..1 factor onto two color pairs. Example: 0.75 falls in the upper half, so it
    /// blends morning to night with (0.75 - 0.5) * 2 = 0.5; 0.25 blends noon to morning with 0.5.
    /// </summary>
    private void FogColorChange(float fLightmapFactor, FB_SceneClass nSceneData)
    {
        if (null == nSceneData || nSceneData.ShaderParamID < 0)
        {
            return;
        }
        
        FB_SceneShaderParam data = FB_SceneShaderParamProvider.Instance.GetDataById(nSceneData.ShaderParamID);
        if (null == data)
        {
            return;
        }
        
        if (data.IsWeather)
        {
            // Exact 0 and 1 are checked first so that each end gets a pair whose blend factor is 0
            // or 1; factors outside 0..1 match no branch and change nothing.
            if (fLightmapFactor == 0)
            {
                Shader.SetGlobalColor("_FogColor", m_FogColor_Noon);
                Shader.SetGlobalColor("_FogColor2", m_FogColor_Morning);
                Shader.SetGlobalFloat("_FogColorFactor", fLightmapFactor);
            }
            else if (fLightmapFactor == 1)
            {
                Shader.SetGlobalColor("_FogColor", m_FogColor_Morning);
                Shader.SetGlobalColor("_FogColor2", m_FogColor_Night);
                Shader.SetGlobalFloat("_FogColorFactor", fLightmapFactor);
            }
            else if(fLightmapFactor > 0 && fLightmapFactor <= 0.5f)
            {
                Shader.SetGlobalColor("_FogColor", m_FogColor_Noon);
                Shader.SetGlobalColor("_FogColor2", m_FogColor_Morning);
                Shader.SetGlobalFloat("_FogColorFactor", fLightmapFactor * 2);
            }
            else if(fLightmapFactor > 0.5f && fLightmapFactor < 1)
            {
                Shader.SetGlobalColor("_FogColor", m_FogColor_Morning);
                Shader.SetGlobalColor("_FogColor2", m_FogColor_Night);
                Shader.SetGlobalFloat("_FogColorFactor", (fLightmapFactor - 0.5f) * 2);
            }
        }
        else
        {
            // For scenes without weather, the keywords are switched off and both fog colors are
            // set to morning with every factor at 0, whatever value was passed in.
            Shader.EnableKeyword("WEATHER_OFF");
            Shader.DisableKeyword("WEATHER_ON");    
                
            Shader.SetGlobalColor("_FogColor", m_FogColor_Morning);
            Shader.SetGlobalColor("_FogColor2", m_FogColor_Morning);
            Shader.SetGlobalFloat("_FogColorFactor", 0);
            Shader.SetGlobalFloat("_Factor", 0);
        }
    }
    
    #endregion

    #region ShaderParam
    /// <summary>
    ///  根据场景的shader编号来切换不同shader的全局参数
    /// </summary>
    public void SetSceneParam(FB_SceneClass nSceneData)
    {
        if (nSceneData.ShaderParamID > 0)
        {
            FB_SceneShaderParam shaderData = 
                FB_SceneShaderParamProvider.Instance.GetDataById(nSceneData.ShaderParamID);
            UpdateShaderParam(shaderData);            
        }
    }

    /// <summary>
    /// Sets the weather keyword pair and copies every lighting, shadow, fog and PBR day/night value
    /// from the row into global shader properties; a null row changes nothing.
    /// </summary>
    private void UpdateShaderParam(FB_SceneShaderParam nShaderData)
    {
        if (null == nShaderData)
        {
            return;
        }
        
        if(nShaderData.IsWeather)
        {
            Shader.EnableKeyword("WEATHER_ON");
            Shader.DisableKeyword("WEATHER_OFF");    
        }
        else
        {
            Shader.EnableKeyword("WEATHER_OFF");
            Shader.DisableKeyword("WEATHER_ON");
        }
            
        Shader.SetGlobalFloat("_FirstDiffusePower", nShaderData.FirstDiffusePower);
        Shader.SetGlobalFloat("_SecondDiffusePower", nShaderData.SecondDiffusePower);

        Shader.SetGlobalColor("_Ambient", FittingTool.ConvetIntToColor(nShaderData.Ambient));
        Shader.SetGlobalVector("_FakeLightDir", new Vector4(nShaderData.FakeLightDirX, nShaderData.FakeLightDirY, nShaderData.FakeLightDirZ));

        Shader.SetGlobalFloat("_FirstShadowFactor", nShaderData.FirstShadowFactor);
        Shader.SetGlobalFloat("_FirstFinalPower", nShaderData.FirstFinalPower);
        Shader.SetGlobalFloat("_SecondShadowFactor", nShaderData.SecondShadowFactor);
        Shader.SetGlobalFloat("_SecondFinalPower", nShaderData.SecondFinalPower);

        Shader.SetGlobalFloat("_FogStart", nShaderData.FogStart);
        Shader.SetGlobalFloat("_FogEnd", nShaderData.FogEnd);
        Shader.SetGlobalFloat("_FogHightPower", nShaderData.FogHightPower);
        Shader.SetGlobalFloat("_FogLowLimit", nShaderData.FogLowLimit);
        Shader.SetGlobalFloat("_FogPowerLimit", nShaderData.FogPowerLimit);

        Shader.SetGlobalColor("_AmbientPBRDay", FittingTool.ConvetIntToColor(nShaderData.PBRAmbientColorDay));
        Shader.SetGlobalColor("_LightColDay", FittingTool.ConvetIntToColor(nShaderData.PBRLightColorDay));
        Shader.SetGlobalColor("_LightCol2Day", FittingTool.ConvetIntToColor(nShaderData.PBRBackLightColorDay));

        Shader.SetGlobalColor("_AmbientPBRNight", FittingTool.ConvetIntToColor(nShaderData.PBRAmbientColorNight));
        Shader.SetGlobalColor("_LightColNight", FittingTool.ConvetIntToColor(nShaderData.PBRLightColorNight));
        Shader.SetGlobalColor("_LightCol2Night", FittingTool.ConvetIntToColor(nShaderData.PBRBackLightColorNight));
    }
    #endregion

    #region Debug
    
    /// <summary>
    /// With the preference set, forces weather off exactly as FogColorChange does for scenes
    /// without weather; when cleared, re-runs the mission-based choice and turns weather back on,
    /// but only for scenes whose shader row has weather.
    /// </summary>
    private void ShutWeatherMgr()
    {
        if (PlayerPreferenceData.ShutWeatherMgr)
        {
            Shader.EnableKeyword("WEATHER_OFF");
            Shader.DisableKeyword("WEATHER_ON");    
                
            Shader.SetGlobalColor("_FogColor", m_FogColor_Morning);
            Shader.SetGlobalColor("_FogColor2", m_FogColor_Morning);
            Shader.SetGlobalFloat("_FogColorFactor", 0);
            Shader.SetGlobalFloat("_Factor", 0);    
        }
        else
        {
            if (null != m_CurSceneData)
            {
                FB_SceneShaderParam data = FB_SceneShaderParamProvider.Instance.GetDataById(m_CurSceneData.ShaderParamID);
                if (null != data && data.IsWeather)
                {
                    SetWeatherSystemState(true);
                    Shader.EnableKeyword("WEATHER_ON");
                    Shader.DisableKeyword("WEATHER_OFF");    
                }
            }
        }
    }

    /// <summary>
    /// Only values above 1 are clamped; the value goes to _Factor and to the fog blend together so
    /// the two stay in step.
    /// </summary>
    private void SetWeatherValue(float value, FB_SceneClass nSceneData )
    {
        if (value > 1)
        {
            value = 1;
        }
        Shader.SetGlobalFloat("_Factor", value);
        FogColorChange(value, nSceneData);
    }
    
    private void SetNightState(FB_SceneClass nSceneData)
    {
        // The fade runs on the shared coroutine runner, not on this class, so it carries on across
        // frames after this call returns.
        StartCoroutineManager.inst.StartCoroutine(DayToNight(nSceneData));
    }

    /// <summary>
    /// Runs across frames on the shared coroutine runner. The factor rises linearly from 0 for
    /// m_DayToNightTime seconds and ends at 1.
    /// </summary>
    private IEnumerator DayToNight(FB_SceneClass nSceneData)
    {
        double time = 0;
        while (time < m_DayToNightTime)
        {
            float value = (float)(time / m_DayToNightTime);
            SetWeatherValue(value, m_CurSceneData);
            // Time advances by the frame delta and yield waits one frame; the final call after the
            // loop makes sure the fade ends exactly at 1.
            time += Time.deltaTime;
            yield return null;
        }
        SetWeatherValue(1, m_CurSceneData);
    }
    #endregion
    #region MOV

    /// <summary>
    /// Applies the start factor at once so the first frame of the timeline already shows it;
    /// FixedUpdate then calls Moving every tick.
    /// </summary>
    private void MovStart()
    {
        m_bIsMov = true;
        m_MovCurTime = 0;
        SetWeatherValue(m_MovStartFactorValue, m_CurSceneData);
    }

    private void Moving()
    {
        if (null == m_CurSceneData)
        {
            return;
        }
        
        // Example with the defaults: at 9 seconds the blend is 1 + (0 - 1) * ((9 - 5) / (13 - 5))
        // = 0.5.
        m_MovCurTime += Time.deltaTime;
        
        if(m_MovCurTime <= m_MovMaintainStartTime)
        {
            SetWeatherValue(m_MovStartFactorValue, m_CurSceneData);
        }
        else if(m_MovCurTime <= m_MovChangeTime)
        {
            m_MovCurFactorValue =   m_MovStartFactorValue 
                                   +(m_MovFinalFactorValue - m_MovStartFactorValue) * 
                                    ((m_MovCurTime - m_MovMaintainStartTime) / (m_MovChangeTime - m_MovMaintainStartTime));
            SetWeatherValue(m_MovCurFactorValue, m_CurSceneData);
            
        }
        else if(m_MovCurTime <= m_MovMaintainFinalTime)
        {
            SetWeatherValue(m_MovFinalFactorValue, m_CurSceneData);
        }
        else
        {
            MovFinal();
        }
    }

    /// <summary>
    /// Also reached automatically once the timeline passes m_MovMaintainFinalTime, leaving the
    /// final factor applied until the timed cycle, when it runs, pushes its own.
    /// </summary>
    private void MovFinal()
    {
        m_bIsMov = false;
        m_MovCurTime = 0;
        // Clearing the cached factor makes the next FixedUpdate push the timed cycle's value again.
        m_CurLightmapFactor = -1;
        SetWeatherValue(m_MovFinalFactorValue, m_CurSceneData);
    }

    #endregion
}
