/*
 * Shows a player's summary dialog, with the player's picture and tag at the top, a row of earned
 * award images with their names, and the hiscore table below. Show reloads the awards for the
 * current player tag and loads the hiscore. Update refreshes the picture each frame, and Draw
 * paints the three parts in that order. Entries and awards flagged IsNew blink, and Hide clears
 * those flags.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace RotorMania
{
    public class AwardsDialog : Dialog
    {

        private static readonly string AwardsResource = "scoresdlg";
        private static readonly string Empty = "No Awards Given";

        private Awards awards = Awards.Instance;
        private SpriteFont hugeFont;
        private SpriteFont tinyFont;

        Texture2D[] awardImages;

        Texture2D guestImage;
        Texture2D playerImage;

        public AwardsDialog(GraphicsDeviceManager graphics) : base(graphics, AwardsResource)
        {
        }

        public override void Load(ContentManager content)
        {
            base.Load(content);
            awardImages = Awards.LoadImages(content);
            hugeFont = content.Load<SpriteFont>("Fonts\\Huge");
            tinyFont = content.Load<SpriteFont>("Fonts\\Tiny");
            guestImage = content.Load<Texture2D>("Textures\\guest");
            // Starts with the guest picture so DrawUser has a texture whose Width it can read even
            // if Draw runs before the first Update.
            playerImage = guestImage;
        }

        public override void Show()
        {
            base.Show();
            awards = StorageProxy.LoadAwards(BaseState.PlayerTagName);
            StorageProxy.LoadHiscore(BaseState.PlayerTagName);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Read again every frame so a picture that becomes available after Show appears. A
            // null picture falls back to the guest image.
            playerImage = BaseState.PlayerImage;
            if (playerImage == null)
                playerImage = guestImage;
        }

        public override void Draw()
        {
            base.Draw();
            DrawUser();
            DrawAwards();
            DrawTimes();
        }

        private void DrawTimes()
        {
            int rank = 0;
            Vector2 position = Position;
            position.Y += 400;
            position.X += 100;
            Color color = new Color(64, 64, 128);

            // Rows start 400 pixels below and 100 to the right of the dialog origin and step down
            // 30 pixels each. The rank shown is one-based.
            foreach (HiScore.Entry entry in HiScore.Instance.entries)
            {
                spriteBatch.Begin();

                if (entry.IsNew)
                {
                    // Second + 1 is even when the clock second is odd, so a new row shows on odd
                    // seconds and hides on even ones. For example, second 7 gives 8 % 2 == 0, and
                    // the row is drawn.
                    if ((DateTime.Now.Second + 1) % 2 == 0)
                    {
                        spriteBatch.DrawString(font, string.Format("{0}. {1}", rank + 1, entry.ToString()), position, color);
                    }
                }
                else
                {
                        spriteBatch.DrawString(font, string.Format("{0}. {1}", rank + 1, entry.ToString()), position, color);
                }
                position.Y += 30;
                spriteBatch.End();
                rank++;
            }
        }

        private void DrawAwards()
        {
            // Only the first award is checked to decide there is nothing to show. The message is
            // centred horizontally, 200 pixels down, in translucent grey.
            if (!awards[0].Awarded)
            {
                Vector2 measure = hugeFont.MeasureString(Empty);
                Vector2 position = new Vector2(Position.X + Width / 2 - measure.X / 2, Position.Y + 200);

                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                spriteBatch.DrawString(hugeFont, Empty, position, new Color(128, 128, 128, 120));
                spriteBatch.End();
                return;
            }


            int margin = 50;
            // Splits the width, less a 50-pixel margin on each side, into one column per award.
            // For example, Width 600 and 5 awards give columnWidth 100 and centres at 90, 190,
            // 290, 390 and 490.
            int columnWidth = (Width - margin * 2) / Awards.MaxAwards;
            int xpos = columnWidth / 2 + margin - 10;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            for (int i = 0; i < Awards.MaxAwards; i++)
            {
                if (awards[i].Awarded)
                {
                    if (awards[i].IsNew)
                    {
                        if ((DateTime.Now.Second + 1) % 2 == 0)
                        {
                            spriteBatch.Draw(awardImages[i], new Vector2(Position.X + xpos - awardImages[i].Width / 2, Position.Y + 170), Color.White);
                            spriteBatch.DrawString(tinyFont, awards[i].Name, new Vector2(Position.X + xpos - tinyFont.MeasureString(awards[i].Name).X / 2, Position.Y + 275), Color.Black);
                        }
                    }
                    else
                    {
                        spriteBatch.Draw(awardImages[i], new Vector2(Position.X + xpos - awardImages[i].Width / 2, Position.Y + 170), Color.White);
                        spriteBatch.DrawString(tinyFont, awards[i].Name, new Vector2(Position.X + xpos - tinyFont.MeasureString(awards[i].Name).X / 2, Position.Y + 275), Color.Black);
                    }
                }
                // Advances even for awards not earned, so each award keeps a fixed column and a
                // gap appears where one is missing.
                xpos += columnWidth;
            }
            spriteBatch.End();
        }

        private void DrawUser()
        {
            spriteBatch.Begin();
            // Picture and tag are both centred on the dialog's horizontal middle by subtracting
            // half their width.
            spriteBatch.Draw(playerImage, new Vector2(Position.X + Width / 2 - playerImage.Width / 2, Position.Y + 40), Color.White);
            spriteBatch.DrawString(tinyFont, BaseState.PlayerTagName, new Vector2(Position.X + Width / 2 - tinyFont.MeasureString(BaseState.PlayerTagName).X / 2, Position.Y + 110), Color.DarkRed);
            spriteBatch.End();
        }

        protected override bool ShouldClose(UserAction action)
        {
            // Any user action closes the dialog.
            return true;
        }

        public override void Hide()
        {
            base.Hide();
            // Clearing IsNew on the shared hiscore entries stops their rows blinking from then on.
            // The same flag is cleared on every award held by Awards.Instance.
            foreach (HiScore.Entry entry in HiScore.Instance.entries)
                entry.IsNew = false;
            foreach (Award award in Awards.Instance.awards)
                award.IsNew = false;
        }

        protected override void HandlePCInputs()
        {
        }

        protected override void HandleXBoxInputs()
        {
        }
    }
}
