using System.Text;
using UnityEngine;

namespace Pop.Host
{
	/// <summary>
	/// The board as text, top row first. Each cell is two signs: the colour (r g b m y o, = rainbow,
	/// + clear, w white) and the kind (blank plain, i ice, f frost, c creeping chill, * star,
	/// # rainbow star, @ moon, = rainbow balloon); B and the moves left for a bomb, %% a butterfly,
	/// .. an empty cell and blanks a hole.
	/// </summary>
	public static class Board
	{
		public static string Draw(BalloonSpawner spawner)
		{
			string[,] cells = new string[spawner.gridWidth, spawner.gridHeight];
			foreach (Balloon b in spawner.balloons)
			{
				int x = Mathf.RoundToInt(b.gridPosition.x);
				int y = Mathf.RoundToInt(b.gridPosition.y);
				if (x >= 0 && x < spawner.gridWidth && y >= 0 && y < spawner.gridHeight)
					cells[x, y] = Cell(b);
			}
			StringBuilder text = new StringBuilder();
			for (int y = spawner.gridHeight - 1; y >= 0; y--)
			{
				text.Append(y).Append(" |");
				for (int x = 0; x < spawner.gridWidth; x++)
				{
					string cell = cells[x, y];
					if (cell == null)
						cell = spawner.CheckGridPositionValid(new Vector2(x, y)) ? ".." : "  ";
					text.Append(' ').Append(cell);
				}
				text.AppendLine();
			}
			text.Append("   ");
			for (int x = 0; x < spawner.gridWidth; x++)
				text.Append(' ').Append(x).Append(' ');
			text.AppendLine();
			return text.ToString();
		}

		public static string Cell(Balloon b)
		{
			char colour = Colour(b.balloonColor);
			switch (b.type)
			{
				case Balloon.BOMB_TYPE: return "B" + Mathf.Max(0, Mathf.Min(9, b.GetComponent<Bomb>().movesRemaining));
				case Balloon.BUTTERFLY_TYPE: return "%%";
				case Balloon.RAINBOW_TYPE: return colour + "=";
				case Balloon.STAR_TYPE: return colour + "*";
				case Balloon.RAINBOW_BOMB_TYPE: return colour + "#";
				case Balloon.POPPER_TYPE: return colour + "@";
			}
			if (b.health == 2)
				return colour + "i";
			if (b.health == 1)
				return colour + (b.creepingChill != null ? "c" : "f");
			return colour + " ";
		}

		private static char Colour(BalloonColor color)
		{
			if (color == BalloonColors.rainbow)
				return '=';
			if (color == BalloonColors.clear)
				return '+';
			if (color == BalloonColors.white)
				return 'w';
			for (int i = 0; i < BalloonColors.hues.Length; i++)
			{
				if (color == BalloonColors.hues[i])
					return BalloonColors.colorLetters[i][0];
			}
			return '?';
		}
	}
}
