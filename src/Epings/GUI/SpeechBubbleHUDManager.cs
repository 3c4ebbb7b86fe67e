/*
 * Shows a queue of timed speech bubbles in the HUD, each pairing a face image with a localized
 * line chosen by expression. Say adds a bubble, optionally clearing the queue first. Update counts
 * down only the bubble at the head and drops it once its time runs out. DrawBack draws that
 * bubble's face and DrawFront its text, so only one bubble is visible at a time. The shared
 * instance comes from Instance, which loads the face images on first use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Fenlenia;
using System.Reflection;
using Epings.Core;

namespace Epings.GUI
{
    public class SpeechBubbleHUDManager
    {
        /// <summary>
        /// Each value's integer is used as an index into m_faceList, so member order must match the
        /// order the images are added.
        /// </summary>
        public enum FACE_EXPRESSIONS
        {
            FACE_HURT,
            FACE_HAPPY,
            FACE_ANGRY,
            FACE_CONFUSED,
            FACE_SUPRISED,
            FACE_MAX
        }

        public SpeechBubbleHUDManager()
        {
            m_speechBubbleList = new List<SpeechBubbleHUD>();

            Assembly myAssembly = Assembly.GetExecutingAssembly();

            m_faceList = new List<Image>();
            // Images go in enum order, face01 at index 0 for FACE_HURT through face05 at index 4
            // for FACE_SUPRISED.
            m_faceList.Add(new Bitmap(myAssembly.GetManifestResourceStream("Epings.FaceAvatars.face01.png")));
            m_faceList.Add(new Bitmap(myAssembly.GetManifestResourceStream("Epings.FaceAvatars.face02.png")));
            m_faceList.Add(new Bitmap(myAssembly.GetManifestResourceStream("Epings.FaceAvatars.face03.png")));
            m_faceList.Add(new Bitmap(myAssembly.GetManifestResourceStream("Epings.FaceAvatars.face04.png")));
            m_faceList.Add(new Bitmap(myAssembly.GetManifestResourceStream("Epings.FaceAvatars.face05.png")));
        }

        static SpeechBubbleHUDManager m_instance;

		/// <summary>
		/// Built on the first call, which is when the embedded face images are read.
		/// </summary>
		public static SpeechBubbleHUDManager Instance()
		{
			if (m_instance == null)
			{
				m_instance = new SpeechBubbleHUDManager();
			}
			return m_instance;
		}

		//***********************************************************

        List<SpeechBubbleHUD> m_speechBubbleList;
        List<Image> m_faceList;

        CPointBase m_speechBubblePosition = new CPointBase(50, 58);
        CPointBase m_speechBubbleSize = new CPointBase(30, 40);

        CPointBase m_speechBubbleTextPosition = new CPointBase(70, 50);
        CPointBase m_speechBubbleTextSize = new CPointBase(400, 40);

        /// <summary>
        /// Only the head bubble ages; queued bubbles keep their full time until they reach the
        /// front.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (m_speechBubbleList.Count < 1)
            {
                return;
            }

            m_speechBubbleList[0].Update(deltaTime);

            // With deltaTime 0.5, the time goes 2, 1.5, 1, 0.5, 0, so the bubble is removed on the
            // fourth call and the next starts counting on the following call.
            if (m_speechBubbleList[0].m_elapsedTime <= 0)
            {
                m_speechBubbleList.RemoveAt(0);
            }
        }

		public void DrawBack( Graphics g )
		{
            if (m_speechBubbleList.Count < 1)
            {
                return;
            }

            // The expression's integer selects the face, for example FACE_ANGRY (2) draws face03.
            CFenleniaRenderUtil.DrawImage(g, m_faceList[(int)m_speechBubbleList[0].m_expression], m_speechBubblePosition, m_speechBubbleSize); 
		}

		public void DrawFront( Graphics g )
		{
            if (m_speechBubbleList.Count < 1)
            {
                return;
            }
            // Saving and restoring the font keeps the Arial 12 setting from reaching other text
            // drawn after this.
            CFenleniaRenderUtil.SaveFontState();
            CFenleniaRenderUtil.SetTextFont("Arial", 12);

            CFenleniaRenderUtil.DrawString(g, m_speechBubbleTextPosition, m_speechBubbleTextSize, m_speechBubbleList[0].m_message, Color.Yellow); 
            CFenleniaRenderUtil.RestoreFontState();
		}

        /// <summary>
        /// With overrideExisting false the new bubble waits behind any already queued.
        /// </summary>
        public void Say(FACE_EXPRESSIONS expression, bool overrideExisting)
        {
            if (overrideExisting)
            {
                m_speechBubbleList.Clear();
            }
            m_speechBubbleList.Add(new SpeechBubbleHUD(expression));
        }

        class SpeechBubbleHUD
        {
            /// <summary>
            /// The message is looked up once here, and the countdown starts at 2 in deltaTime
            /// units.
            /// </summary>
            public SpeechBubbleHUD(FACE_EXPRESSIONS expression)
            {
                switch (expression)
                {
                    case FACE_EXPRESSIONS.FACE_HURT:
                        m_message = StringHelper.Get("DropPortalEpingSayingHurt");
                        break;
                    case FACE_EXPRESSIONS.FACE_HAPPY:
                        m_message = StringHelper.Get("DropPortalEpingSayingHappy");
                        break;
                    case FACE_EXPRESSIONS.FACE_ANGRY:
                        m_message = StringHelper.Get("DropPortalEpingSayingAngry");
                        break;
                    case FACE_EXPRESSIONS.FACE_CONFUSED:
                        m_message = StringHelper.Get("DropPortalEpingSayingConfused");
                        break;
                    case FACE_EXPRESSIONS.FACE_SUPRISED:
                        m_message = StringHelper.Get("DropPortalEpingSayingSuprised");
                        break;
                }
                m_expression = expression;
                m_elapsedTime = 2;
            }

            public void Update(float deltaTime)
            {
                m_elapsedTime -= deltaTime;
            }

            public string m_message;
            public float m_elapsedTime;
            public FACE_EXPRESSIONS m_expression;
        }
	}
}
