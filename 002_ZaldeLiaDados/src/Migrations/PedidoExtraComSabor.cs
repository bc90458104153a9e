/*
 * EF Core migration for PostgreSQL that moves the link from an order-item extra to one product
 * line of its order item out of the column pedidoitemprodutoid and into idpedidoitemproduto, then
 * enforces that an extra is either general (ehextrageral true, no link) or tied to a product line.
 * Up drops the old foreign keys, copies links across and removes the old column, narrows the money
 * columns, fills missing links in three matching passes, recomputes the flag, adds a check
 * constraint and recreates the keys with new names and delete rules. Down undoes the schema
 * changes and copies links back into the restored old column.
 */
using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ZaldeLiaDbContext))]
    [Migration("20251109000341_PedidoExtraComSabor")]
    public partial class PedidoExtraComSabor : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The six old foreign keys go first so the columns they cover can be altered or
            // dropped, and so they can be recreated under new names and delete rules at the end of
            // Up.
            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_extra_extra_idextra",
                table: "pedido_item_extra");

            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_extra_grupo_extra_idgrupoextra",
                table: "pedido_item_extra");

            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_extra_pedido_item_idpedidoitem",
                table: "pedido_item_extra");

            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_extra_pedido_item_produto_pedidoitemprodutoid",
                table: "pedido_item_extra");

            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_produto_pedido_item_idpedidoitem",
                table: "pedido_item_produto");

            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_produto_produto_idproduto",
                table: "pedido_item_produto");

            // Saves links held in the old column before it is dropped; COALESCE keeps a value
            // already in idpedidoitemproduto, so a row with both set keeps the new one. The
            // information_schema check turns the block into a no-op when the old column is already
            // gone.
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (
        SELECT 1 FROM information_schema.columns
        WHERE table_name = 'pedido_item_extra' AND column_name = 'pedidoitemprodutoid'
    ) THEN
        UPDATE pedido_item_extra
           SET idpedidoitemproduto = COALESCE(idpedidoitemproduto, pedidoitemprodutoid)
         WHERE pedidoitemprodutoid IS NOT NULL;
    END IF;
END $$;
");

            // The old index and column are removed only after the copy above, so no link is lost.
            migrationBuilder.DropIndex(
                name: "ix_pedido_item_extra_pedidoitemprodutoid",
                table: "pedido_item_extra");

            migrationBuilder.DropColumn(
                name: "pedidoitemprodutoid",
                table: "pedido_item_extra");

            // numeric(12,2) allows at most 10 digits before the point and rounds stored values to
            // two places, so 3.456 becomes 3.46; an existing value of 10000000000 or more makes
            // this statement fail.
            migrationBuilder.AlterColumn<decimal>(
                name: "valorunitario",
                table: "pedido_item_extra",
                type: "numeric(12,2)",
                precision: 12,
                scale: 2,
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric");

            migrationBuilder.AlterColumn<decimal>(
                name: "valortotal",
                table: "pedido_item_extra",
                type: "numeric(12,2)",
                precision: 12,
                scale: 2,
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric");

            // Adds a database default of false, so an insert that omits the flag yields a
            // non-general extra.
            migrationBuilder.AlterColumn<bool>(
                name: "ehextrageral",
                table: "pedido_item_extra",
                type: "boolean",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "boolean");

            // Index for the new link column, which the matching updates below join on and the
            // foreign key added later covers.
            migrationBuilder.CreateIndex(
                name: "ix_pedido_item_extra_idpedidoitemproduto",
                table: "pedido_item_extra",
                column: "idpedidoitemproduto");

            migrationBuilder.Sql(@"
UPDATE pedido_item_extra e
SET idpedidoitemproduto = pip.id
FROM (
    SELECT idpedidoitem, MIN(id) AS id
    FROM pedido_item_produto
    GROUP BY idpedidoitem
    HAVING COUNT(*) = 1
) unico
JOIN pedido_item_produto pip ON pip.id = unico.id
WHERE e.ehextrageral = false
  AND e.idpedidoitemproduto IS NULL
  AND e.idpedidoitem = unico.idpedidoitem;
");

            // Second pass, only over rows still unlinked: compares nomesaborvinculado with the
            // product name of each line of the same order item, ignoring case and outer spaces, so
            // ' Calabresa' matches 'calabresa'. If several lines match, PostgreSQL's UPDATE ...
            // FROM uses one of them without a defined choice.
            migrationBuilder.Sql(@"
UPDATE pedido_item_extra e
SET idpedidoitemproduto = pip.id
FROM pedido_item_produto pip
JOIN produto p ON p.id = pip.idproduto
WHERE e.ehextrageral = false
  AND e.idpedidoitemproduto IS NULL
  AND e.idpedidoitem = pip.idpedidoitem
  AND e.nomesaborvinculado IS NOT NULL
  AND LOWER(TRIM(p.nome)) = LOWER(TRIM(e.nomesaborvinculado));
");

            // Third pass: a nomesaborvinculado made only of digits is taken as a product id, so
            // '15' links the extra to the line of the same order item whose idproduto is 15.
            migrationBuilder.Sql(@"
UPDATE pedido_item_extra e
SET idpedidoitemproduto = pip.id
FROM pedido_item_produto pip
WHERE e.ehextrageral = false
  AND e.idpedidoitemproduto IS NULL
  AND e.idpedidoitem = pip.idpedidoitem
  AND e.nomesaborvinculado ~ '^[0-9]+$'
  AND pip.idproduto = CAST(e.nomesaborvinculado AS integer);
");

            // Any non-general extra still unlinked after the three passes becomes a general extra.
            migrationBuilder.Sql(@"
UPDATE pedido_item_extra
SET ehextrageral = true
WHERE ehextrageral = false
  AND idpedidoitemproduto IS NULL;
");

            // Recomputes the flag for every row from the link alone, so afterwards ehextrageral is
            // true exactly when idpedidoitemproduto is null; this also clears the flag on general
            // rows that carry a link, which is what lets the check below validate.
            migrationBuilder.Sql(@"
UPDATE pedido_item_extra
SET ehextrageral = (idpedidoitemproduto IS NULL);
");

            // The constraint is added NOT VALID only when no constraint of that name exists, so a
            // rerun does not fail on a duplicate; VALIDATE then checks existing rows, all of which
            // satisfy it after the update above.
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF NOT EXISTS (
        SELECT 1 FROM pg_constraint
        WHERE conname = 'ck_pedido_item_extra_coerencia_geral_sabor'
    ) THEN
        ALTER TABLE pedido_item_extra
        ADD CONSTRAINT ck_pedido_item_extra_coerencia_geral_sabor
        CHECK (
            (ehextrageral = true  AND idpedidoitemproduto IS NULL) OR
            (ehextrageral = false AND idpedidoitemproduto IS NOT NULL)
        ) NOT VALID;
    END IF;
END $$;

ALTER TABLE pedido_item_extra
VALIDATE CONSTRAINT ck_pedido_item_extra_coerencia_geral_sabor;
");

            // Restrict: an extra, or an extra group below, still referenced by an order extra
            // cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_extra__extra",
                table: "pedido_item_extra",
                column: "idextra",
                principalTable: "extra",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_extra__grupo_extra",
                table: "pedido_item_extra",
                column: "idgrupoextra",
                principalTable: "grupo_extra",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // Deleting an order item deletes its extras, and with the key added further down, its
            // product lines too.
            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_extra__pedido_item",
                table: "pedido_item_extra",
                column: "idpedidoitem",
                principalTable: "pedido_item",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // SetNull: deleting a product line nulls the link in its extras; if such an extra
            // still has ehextrageral false, the check constraint rejects the resulting row and the
            // delete fails.
            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_extra__pedido_item_produto",
                table: "pedido_item_extra",
                column: "idpedidoitemproduto",
                principalTable: "pedido_item_produto",
                principalColumn: "id",
                onDelete: ReferentialAction.SetNull);

            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_produto__pedido_item",
                table: "pedido_item_produto",
                column: "idpedidoitem",
                principalTable: "pedido_item",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_produto__produto",
                table: "pedido_item_produto",
                column: "idproduto",
                principalTable: "produto",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down first drops the new keys, the new index and the check, so the old structure can
            // be restored without conflicts.
            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_extra__extra",
                table: "pedido_item_extra");

            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_extra__grupo_extra",
                table: "pedido_item_extra");

            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_extra__pedido_item",
                table: "pedido_item_extra");

            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_extra__pedido_item_produto",
                table: "pedido_item_extra");

            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_produto__pedido_item",
                table: "pedido_item_produto");

            migrationBuilder.DropForeignKey(
                name: "fk_pedido_item_produto__produto",
                table: "pedido_item_produto");

            migrationBuilder.DropIndex(
                name: "ix_pedido_item_extra_idpedidoitemproduto",
                table: "pedido_item_extra");

            // Drops the constraint only if it exists, so Down still runs when it was never
            // created.
            migrationBuilder.Sql(@"
DO $$
BEGIN
    IF EXISTS (
        SELECT 1 FROM pg_constraint
        WHERE conname = 'ck_pedido_item_extra_coerencia_geral_sabor'
    ) THEN
        ALTER TABLE pedido_item_extra
        DROP CONSTRAINT ck_pedido_item_extra_coerencia_geral_sabor;
    END IF;
END $$;
");

            // Widening back to plain numeric keeps the current values, but digits rounded away by
            // Up are not recovered.
            migrationBuilder.AlterColumn<decimal>(
                name: "valorunitario",
                table: "pedido_item_extra",
                type: "numeric",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric(12,2)",
                oldPrecision: 12,
                oldScale: 2);

            migrationBuilder.AlterColumn<decimal>(
                name: "valortotal",
                table: "pedido_item_extra",
                type: "numeric",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric(12,2)",
                oldPrecision: 12,
                oldScale: 2);

            // Removes the false default added in Up.
            migrationBuilder.AlterColumn<bool>(
                name: "ehextrageral",
                table: "pedido_item_extra",
                type: "boolean",
                nullable: false,
                oldClrType: typeof(bool),
                oldType: "boolean",
                oldDefaultValue: false);

            // The old column comes back nullable and is filled from idpedidoitemproduto; that
            // column and the ehextrageral values computed by Up remain in place.
            migrationBuilder.AddColumn<int>(
                name: "pedidoitemprodutoid",
                table: "pedido_item_extra",
                type: "integer",
                nullable: true);

            migrationBuilder.Sql(@"
UPDATE pedido_item_extra
   SET pedidoitemprodutoid = idpedidoitemproduto
 WHERE idpedidoitemproduto IS NOT NULL;
");

            migrationBuilder.CreateIndex(
                name: "ix_pedido_item_extra_pedidoitemprodutoid",
                table: "pedido_item_extra",
                column: "pedidoitemprodutoid");

            // The old keys return with cascading deletes from extra and grupo_extra, unlike the
            // Restrict rule Up used.
            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_extra_extra_idextra",
                table: "pedido_item_extra",
                column: "idextra",
                principalTable: "extra",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_extra_grupo_extra_idgrupoextra",
                table: "pedido_item_extra",
                column: "idgrupoextra",
                principalTable: "grupo_extra",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_extra_pedido_item_idpedidoitem",
                table: "pedido_item_extra",
                column: "idpedidoitem",
                principalTable: "pedido_item",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // No delete action is given here, so deleting a referenced product line is no longer
            // handled by nulling this column.
            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_extra_pedido_item_produto_pedidoitemprodutoid",
                table: "pedido_item_extra",
                column: "pedidoitemprodutoid",
                principalTable: "pedido_item_produto",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_produto_pedido_item_idpedidoitem",
                table: "pedido_item_produto",
                column: "idpedidoitem",
                principalTable: "pedido_item",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_pedido_item_produto_produto_idproduto",
                table: "pedido_item_produto",
                column: "idproduto",
                principalTable: "produto",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
