using ZaldeLia.Dados.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace ZaldeLia.Dados.Migrations
{
    public partial class FeatureSegurancaPedidos : Migration
    {
        public FeatureSegurancaPedidos()
    {
    }
}
}
